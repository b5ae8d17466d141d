/*
 * Starts the framework on Awake, passing the CGame and CUserConfig types.
 */
using UnityEngine;

public class ComStart : MonoBehaviour
{
    void Awake ()
    {
        Fwk.startInit( typeof( CGame ), typeof( CUserConfig ) );
    }
}
