/*
 * Calls onPostRender on each registered relator after this camera renders; an exception from one
 * goes to Fwk.makeException, and the others still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComRenderRelation : MonoBehaviour
{
    private List<CRelator> relators = new List<CRelator>();

    public void addRelator ( CRelator relator )
    {
        relators.Add( relator );
    }

    public void removeRelator ( CRelator relator )
    {
        relators.Remove( relator );
    }

    public bool relatorIsExists ( CRelator relator )
    {
        return relators.Contains( relator );
    }

    void OnPostRender ()
    {
        // Iterating over a copy lets a relator add or remove relators during its own callback.
        foreach ( CRelator relator in relators.ToArray() )
        {
            try
            {
                relator.onPostRender();
            }
            catch ( Exception e )
            {
                Fwk.makeException( e );
            }
        }
    }
}
