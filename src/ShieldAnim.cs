/*
 * Drives a pooled shield effect: Update scrolls the material's _EnvMap offset in a 0-to-1 loop
 * counted from enable and pushes alpha into _Blend each frame. Hit plays a hit animation.
 * EndShield switches to the out animation and registers PopEndPtc with DCAnimation; PopEndPtc
 * spawns the closing effect and despawns the shield.
 */
using UnityEngine;

public class ShieldAnim : MonoBehaviour
{
  public Renderer targetRenderer;
  Material envMat;
  public float speed = 1.0f;

  public float alpha = 0;

  public GameObject popFxPrefab;
  public GameObject outFxPrefab;

  private bool isEnd = false;
  private float startTime; 
  void Awake()
  {
    envMat = targetRenderer.material;
  }

  void OnEnable()
  {
    startTime = Time.time;
    isEnd = false;
  }

  void OnDisable()
  {
    isEnd = false;
    DCAnimation.Stop( this.gameObject );
  }

  #region ShareMethod
  public void StartShield()
  {
    PoolManagerUtility.Spawn( "fx", popFxPrefab, this.transform.position, Quaternion.identity );
  }

  public void EndShield()
  { 
    isEnd = true;
    this.GetComponent<Animator>().Play( "out", 0, 0 );
    DCAnimation.AddWaitAnim( 0.3f, PopEndPtc, false, true );
  }

  public void Hit()
  {
    if ( !isEnd )
      this.GetComponent<Animator>().Play( "hit", 0, 0 );
    else
      this.GetComponent<Animator>().Play( "hitOut", 0, 0 );
  }

  private void PopEndPtc()
  {
    PoolManagerUtility.Spawn( "fx", outFxPrefab, this.transform.position, Quaternion.identity );
    PoolManagerUtility.Despawn( string.Empty, this.transform );
  }

  #endregion

  void Update()
  {
    float t = Time.time - startTime;
    // Float % keeps the offset in [0, 1): with speed 1 and 2.3 s since enable, it is 0.3.
    float offset = t * speed % 1;
    envMat.SetTextureOffset( "_EnvMap", Vector2.one * offset );

    envMat.SetFloat( "_Blend", alpha );
  }
}
