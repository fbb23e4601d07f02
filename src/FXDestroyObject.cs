/*
 * Hands this effect back to the "fx" pool through PoolManagerUtility when EndAnimation is called.
 */
using UnityEngine;

public class FXDestroyObject : MonoBehaviour {

    public void EndAnimation()
    {
        PoolManagerUtility.Despawn( "fx", transform, false );
    }
}
