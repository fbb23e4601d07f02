/*
 * Fits one camera's viewport to the screen region between blPoint and trPoint as the UI camera
 * sees them. OnEnable finds both cameras by tag and measures the region's size once, and Update
 * re-anchors the rect at blPoint every frame.
 */
using UnityEngine;

public class CamViewportUpdate : MonoBehaviour {

  public string cameraTag;
  public string uiCamTag;
  public Transform blPoint;
  public Transform trPoint;

  private Camera cam;
  private Camera uiCam;
  private Vector2 sizeRect;

  void OnEnable()
  {
    GameObject obj = GameObject.FindGameObjectWithTag( cameraTag );
    if ( obj == null ) cam = null;
    else cam = obj.GetComponent<Camera>();

    obj = GameObject.FindGameObjectWithTag( uiCamTag );
    if ( obj == null ) uiCam = null;
    else
    {
      uiCam = obj.GetComponent<Camera>();
      if ( cam != null )
    	  sizeRect = ( Vector2 )uiCam.WorldToViewportPoint( trPoint.position ) - ( Vector2 )uiCam.WorldToViewportPoint( blPoint.position );
    }
  }

  void Update()
  {
    if ( cam == null || uiCam == null ) return;

    cam.rect = new Rect( uiCam.WorldToViewportPoint( blPoint.position ), sizeRect );
  }
}
