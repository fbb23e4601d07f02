/*
 * Forwards 2D trigger enter and exit events on this object to target through SendMessage, ignoring
 * missing receivers.
 */
using UnityEngine;

public class TriggerLink : MonoBehaviour {
    public GameObject target;

    void OnTriggerEnter2D( Collider2D other ) {
        target.SendMessage( "OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver );
    }

    void OnTriggerExit2D( Collider2D other ) {
        target.SendMessage( "OnTriggerExit2D", other, SendMessageOptions.DontRequireReceiver );
    }
}
