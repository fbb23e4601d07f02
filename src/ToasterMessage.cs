using UnityEngine;

// Shows a short image message (an ImgMsgText from msgPrefab) that goes away by itself.
public class ToasterMessage : MonoBehaviour
{
  public static ToasterMessage Instance;

  public GameObject msgPrefab;
  public float showTime = 2f;

  GameObject current;

  void Awake()
  {
    Instance = this;
  }

  public void SetImageMessage( Sprite spr, string msg, string sound )
  {
    if( current )
      Destroy( current );
    current = Instantiate( msgPrefab );
    current.transform.SetParent( transform );
    ImgMsgText text = current.GetComponent<ImgMsgText>();
    text.Init( spr, msg, sound );
    // What the message's pop animation event would do.
    text.PopSound();
    Destroy( current, showTime );
  }
}
