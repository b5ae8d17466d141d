/*
 * Plays sounds through a fixed pool of ten audio sources, each on its own game object, and keeps a
 * list of pending sounds that must wait. Every request goes through playSoundEx, which builds a
 * CSoundEx and either calls playSoundNow at once or queues it. onUpdate counts queued delays down
 * and retries playSoundNow, waiting another WAIT_TIME seconds each time the answer is LATER.
 * modeSource and modeQueue link a CSoundEx to one source or one queue entry, clearing the other
 * link, and both sides point back at each other.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CSoundsMgr : CRelator
{
	private const Int32 MAX_SOURCES = 10;
	private const Single WAIT_TIME = 1f;
	/// <summary>
	/// Seconds a clip must have played before a new request for the same file may take over its
	/// source.
	/// </summary>
	private const Single MIN_PLAY_TIME = 0.2f;

	private CSource[] sources;
	private Boolean enabled;

	private enum E_RESULT
	{
		FAIL,
		LATER,
		SUCCESS
	}
	
	private LinkedList<CQueue> queues;

	private Single minDistance;
	private Single maxDistance;

	
	/// <summary>
	/// Located sounds get an attenuation range from one screen width to two, and dopplerLevel 0
	/// stops movement from shifting pitch.
	/// </summary>
	public CSoundsMgr()
	{
		createGO();
		enableUpdate();

		minDistance = Render.getWidth();
		maxDistance = Render.getWidth()*2;

		sources = new CSource[MAX_SOURCES];

		for (Int32 i = 0; i < sources.Length; i++)
		{
			sources[i] = new CSource();
			sources[i].getAudioSource().minDistance = minDistance;
			sources[i].getAudioSource().maxDistance = maxDistance;
			sources[i].getAudioSource().velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
			sources[i].getAudioSource().audio.dopplerLevel = 0;
		}

		enabled = true;
		queues = new LinkedList<CQueue>();
	}
	public override void release()
	{
		base.release();

		for (Int32 i = 0; i < sources.Length; i++)
		{
			sources[i].release();
		}
	}

	/// <summary>
	/// Only sources holding a located sound are updated now; sources with non-located sounds keep
	/// their screen-wide distances, and other sources get the new values when addSoundToSource next
	/// gives them a located sound.
	/// </summary>
	public void setDistances(Single minDist, Single maxDist)
	{
		minDistance = minDist;
		maxDistance = maxDist;

		for (Int32 i = 0; i < sources.Length; i++)
		{
			if (sources[i].sound != null && sources[i].sound.isLocate())
			{
				sources[i].getAudioSource().minDistance = minDistance;
				sources[i].getAudioSource().maxDistance = maxDistance;
			}
		}
	}

	public CSound loopSound(String fileName)
	{
		return playSoundEx(fileName, true, 0, false, Vector2.zero);
	}
	public CSound loopSound(String fileName, Vector2 locPosite)
	{
		return playSoundEx(fileName, true, 0, true, locPosite);
	}
	public CSound loopSound(String fileName, Vector2 locPosite, Single pauseTime)
	{
		return playSoundEx(fileName, true, pauseTime, true, locPosite);
	}

	public CSound playSound(String fileName)
	{
		return playSoundEx(fileName, false, 0, false, Vector2.zero);
	}
	public CSound playSound(String fileName, Vector2 locPosite)
	{
		return playSoundEx(fileName, false, 0, true, locPosite);
	}
	public CSound playSound(String fileName, Vector2 locPosite, Single pauseTime)
	{
		return playSoundEx(fileName, false, pauseTime, true, locPosite);
	}


	/// <summary>
	/// With a non-positive pauseTime it tries to play at once: SUCCESS returns the sound, LATER
	/// queues it for WAIT_TIME seconds and still returns it, FAIL returns null. A positive
	/// pauseTime queues the sound and returns it without trying.
	/// </summary>
	public CSound playSoundEx(String fileName, Boolean looped, Single pauseTime, Boolean locate, Vector2 locPosite)
	{
		CSoundEx sound = new CSoundEx(fileName, looped, locate, locPosite);

		if (pauseTime <= 0)
		{
			E_RESULT result = playSoundNow(sound);

			if (result == E_RESULT.LATER)
			{
				addSoundToQueue(sound, WAIT_TIME);
				return sound;
			}
			else if (result == E_RESULT.SUCCESS)
			{
				return sound;
			}

			return null;
		}
		else
		{
			addSoundToQueue(sound, pauseTime);
		}

		return sound;
	}


	/// <summary>
	/// Searches the queue first and the sources only if the sound was not queued; a matching source
	/// is stopped and its clip cleared, so playSoundNow then treats it as empty.
	/// </summary>
	public void _freeSound(CSound sound)
	{
		Boolean flag = false;

		for (LinkedListNode<CQueue> node = queues.First; node != null; node = node.Next)
		{
			if (node.Value.sound == sound)
			{
				node.Value.sound.free();
				queues.Remove(node);
				flag = true;
				break;
			}
		}

		if (flag == false)
		{
			for (Int32 i = 0; i < sources.Length; i++)
			{
				if (sources[i].sound == sound)
				{
					sources[i].sound.free();
					sources[i].paused = false;

					if (sources[i].getAudioSource().clip != null)
					{
						sources[i].getAudioSource().Stop();
						sources[i].getAudioSource().clip = null;
					}
					break;
				}
			}
		}
	}
	/// <summary>
	/// Only sources whose AudioSource reports isPlaying are stopped and unlinked; every queued
	/// sound is unlinked and the queue emptied.
	/// </summary>
	public void stopAllSounds()
	{
		Int32 i;

		for (i = 0; i < sources.Length; i++)
		{
			if (sources[i].getAudioSource().isPlaying)
			{
				sources[i].getAudioSource().Stop();
				sources[i].getAudioSource().clip = null;

				if (sources[i].sound != null)
				{
					sources[i].sound.free();
				}
			}
		}

		foreach(CQueue queue in queues)
		{
			if (queue.sound != null)
			{
				queue.sound.free();
			}
		}

		queues.Clear();
	}

	public Boolean isEnabled()
	{
		return enabled;
	}
	/// <summary>
	/// While disabled, playSoundNow answers FAIL, so immediate requests return null and queued
	/// sounds are freed when their time runs out.
	/// </summary>
	public void setEnabled(Boolean _enable)
	{
		enabled = _enable;

		if (!enabled)
		{
			stopAllSounds();
		}
	}
	/// <summary>
	/// Paused entries keep their remaining time. When an entry's time reaches zero, it is removed
	/// on SUCCESS or FAIL, with the sound freed on FAIL, and kept on LATER.
	/// </summary>
	public override void onUpdate()
	{
		LinkedListNode<CQueue> node = queues.First;
		
		while (node != null)
		{
			Boolean removed = false;

			if (!node.Value.paused)
			{
				node.Value.leftTime -= Timer.delta;

				if (node.Value.leftTime <= 0)
				{
					E_RESULT result = playSoundNow(node.Value.sound);

					if (result != E_RESULT.LATER)
					{
						if (result == E_RESULT.FAIL)
						{
							node.Value.sound.free();
						}

						// Read before Remove, because a removed node no longer links to the rest
						// of the list.
						LinkedListNode<CQueue> nextNode = node.Next;
						queues.Remove(node);
						node = nextNode;
						removed = true;
					}
					else 
					{
						// Adding keeps the overshoot: leftTime -0.02 becomes 0.98, so the retry
						// comes about one second after the due time.
						node.Value.leftTime += WAIT_TIME;
					}
				}
			}

			if (!removed)
			{
				node = node.Next;
			}
		}
	}


	private E_RESULT playSoundNow(CSoundEx sound)
	{
		if (enabled)
		{
			CSource emptySource = null;
			CSource equalsSource = null;

			if (emptySource == null)
			{
				// Reclaims each source whose clip has finished, meaning not playing and not
				// paused, and picks the first source with no clip; a source reclaimed in this same
				// pass can be the one picked.
				for (Int32 i = 0; i < sources.Length; i++)
				{
					if (sources[i].getAudioSource().clip != null && !sources[i].getAudioSource().isPlaying && !sources[i].paused)
					{
						sources[i].getAudioSource().clip = null;

						if (sources[i].sound != null)
						{
							sources[i].sound.free();
						}
					}

					if (emptySource == null)
					{
						if (sources[i].getAudioSource().clip == null)
						{
							emptySource = sources[i];
						}
					}
				}
			}

			// With no free source, a non-looped source playing the same file is taken over if it
			// has run at least MIN_PLAY_TIME seconds; if a younger one of that file is still
			// playing, the request fails.
			if (emptySource == null)
			{
				for (Int32 i = 0; i < sources.Length; i++)
				{
					if (sources[i].getAudioSource().clip != null && sources[i].sound != null && !sources[i].sound.isLooped())
					{
						if (sources[i].sound.getFileName() == sound.getFileName())
						{
							if (sources[i].getAudioSource().time >= MIN_PLAY_TIME)
							{
								sources[i].getAudioSource().clip = null;

								if (sources[i].sound != null)
								{
									sources[i].sound.free();
								}
								emptySource = sources[i];
								break;
							}
							else
							{
								if (sources[i].getAudioSource().isPlaying)
								{
									return E_RESULT.FAIL;
								}
							}
						}
					}
				}
			}

			Boolean inRange = true;

			// Distance is checked only when a source was found: with the camera at (0,0),
			// maxDistance 2000 and the sound at (2500,0), the sound is out of range.
			if (emptySource != null && sound.isLocate())
			{
				Vector2 diff = MainCamera.getPosite2() - sound.getLocPosite();

				if (diff.magnitude > maxDistance)
				{
					inRange = false;
				}
			}

			Boolean diffTimeEnabled = true;

			if (sound.isLooped())
			{
				for (Int32 i = 0; i < sources.Length; i++)
				{
					if (sources[i].sound != null && sources[i].sound.getFileName() == sound.getFileName() && !sources[i].paused)
					{
						if (sources[i].sound.isLooped())
						{
							equalsSource = sources[i];
						}

						if (diffTimeEnabled == true)
						{
							if (sources[i].sound.getPlayTime() < MIN_PLAY_TIME)
							{
								diffTimeEnabled = false;
							}
						}
					}
				}
			}


			// A looped file that already loops elsewhere replaces the old loop only if the new
			// sound is nearer the camera, or if the new one is not located and the old one is.
			// Otherwise, and also when out of range or when no source is free, the answer is
			// LATER.
			if (sound.isLooped())
			{
				if (inRange)
				{
					if (equalsSource != null)
					{
						if (sound.isLocate())
						{
							// With the camera at (0,0), a playing loop at (300,0) and a new one at
							// (100,0): 300 > 100, so the new sound takes the source and the old
							// one is queued.
							Vector2 vec = equalsSource.sound.getLocPosite() - MainCamera.getPosite2();
							Vector2 vec2 = sound.getLocPosite() - MainCamera.getPosite2();

							if (equalsSource.sound.isLocate() && vec.magnitude > vec2.magnitude)
							{
								equalsSource.getAudioSource().Stop();
								equalsSource.getAudioSource().clip = null;

								// The old sound is queued before the source is given away, because
								// modeQueue clears source.sound; in the other order it would
								// unlink the new sound.
								addSoundToQueue(equalsSource.sound, WAIT_TIME);

								if (addSoundToSource(sound, equalsSource))
								{
									return E_RESULT.SUCCESS;
								}
								else
								{
									return E_RESULT.FAIL;
								}
							}
							else
							{
								return E_RESULT.LATER;
							}
						}
						else
						{
							if (equalsSource.sound.isLocate())
							{
								equalsSource.getAudioSource().Stop();
								equalsSource.getAudioSource().clip = null;

								addSoundToQueue(equalsSource.sound, WAIT_TIME);

								if (addSoundToSource(sound, equalsSource))
								{
									return E_RESULT.SUCCESS;
								}
								else
								{
									return E_RESULT.FAIL;
								}
							}
							else
							{
								return E_RESULT.LATER;
							}
						}
					}
					else
					{
						if (emptySource != null)
						{
							if (addSoundToSource(sound, emptySource))
							{
								return E_RESULT.SUCCESS;
							}
							else
							{
								return E_RESULT.FAIL;
							}
						}
						else
						{
							return E_RESULT.LATER;
						}
					}
				}
				else
				{
					return E_RESULT.LATER;
				}
			}
			else if (emptySource != null && diffTimeEnabled && inRange)
			{
				if (addSoundToSource(sound, emptySource))
				{
					return E_RESULT.SUCCESS;
				}
			}
			return E_RESULT.FAIL;
		}
		return E_RESULT.FAIL;
	}
	private void addSoundToQueue(CSoundEx sound, Single leftTime)
	{
		CQueue queue = new CQueue();
		queue.leftTime = leftTime;
		queue.sound = sound;
		queue.paused = false;
		queue.sound.modeQueue(queue);
		queues.AddLast(queue);
	}
	private Boolean addSoundToSource(CSoundEx sound, CSource source)
	{
		// If the resource manager gives no clip, the source is left without one and the sound
		// stays unlinked.
		source.getAudioSource().clip = Fwk.getResMgr().getResource(sound.getFileName()).getAudio();

		if (source.getAudioSource().clip != null)
		{
			if (sound.isLocate())
			{
				source.setPosite2(sound.getLocPosite());
				source.getAudioSource().minDistance = minDistance;
				source.getAudioSource().maxDistance = maxDistance;
			}
			else
			{
				// Non-located sounds sit at the camera with both distances set far past the
				// screen; for 1920x1080 that is 1,920,000, so they play with no distance fade.
				source.setPosite(MainCamera.getPosite2());
				source.getAudioSource().minDistance = Mathf.Max(Render.getWidth(), Render.getHeight()) * 1000;
				source.getAudioSource().maxDistance = Mathf.Max(Render.getWidth(), Render.getHeight()) * 1000;
			}
			source.sound = sound;
			source.sound.modeSource(source);
			source.getAudioSource().loop = sound.isLooped();
			source.getAudioSource().Play();
			return true;
		}
		return false;
	}


	/// <summary>
	/// Pooled AudioSource on its own game object; paused marks a source that playSoundNow must not
	/// reclaim even though it is not playing.
	/// </summary>
	public class CSource : CObject3D
	{
		public CSoundEx sound;
		public Boolean paused;

		public CSource()
		{
			createGO();
			enableAudioSource();

			sound = null;
			paused = false;
		}

		new public AudioSource getAudioSource()
		{
			return base.getAudioSource();
		}
	}
	public class CQueue
	{
		public Single leftTime;
		public CSoundEx sound;
		public Boolean paused;
	}
	/// <summary>
	/// playTime is -1 while the sound is queued, and the Time.time of its start once it has a
	/// source.
	/// </summary>
	public class CSoundEx : CSound
	{
		private Single playTime;

		private Boolean locate;
		private Vector2 locPosite;
		
		public CSoundEx(String _fileName, Boolean _looped, Boolean _locate, Vector2 _locPosite)
		{
			fileName = _fileName;
			looped = _looped;

			locate = _locate;
			locPosite = _locPosite;

			playTime = -1;
		}

		public void modeSource(CSource _source)
		{
			source = _source;
			source.sound = this;
			source.getAudioSource().volume = getVolume();

			if (queue != null)
			{
				queue.sound = null;
				queue = null;
			}
			playTime = Time.time;
		}
		public void modeQueue(CQueue _queue)
		{
			queue = _queue;
			queue.sound = this;

			if (source != null)
			{
				source.sound = null;
				source = null;
			}
			playTime = -1;
		}

		public void free()
		{
			if (source != null)
			{
				source.sound = null; 
				source = null;
			}
			else if (queue != null)
			{
				queue.sound = null;
				queue = null;
			}
		}
		public Boolean isLocate()
		{
			return locate;
		}
		public Vector2 getLocPosite()
		{
			return locPosite;
		}

		public Single getPlayTime()
		{
			return playTime;
		}
	}
}
