/*
 * Plays OnBirthSound when the particle count has risen since the last frame and OnDeathSound when
 * it has fallen.
 */
using UnityEngine;

public class ParticleEmitToSoundPop : MonoBehaviour
{

  public string OnBirthSound;
  public string OnDeathSound;

  ParticleSystem ptc;
  private int _numberOfParticles = 0;

  void Awake()
  {
    ptc = GetComponent<ParticleSystem>();
  }

  void Update()
  {
    int number = ptc.particleCount;
    // Only the net change per frame counts, so births and deaths in the same frame can cancel out.
    if ( number < _numberOfParticles )
    {
      DCUtility.soundPopAtOrigin( OnDeathSound );
    }
    else if ( number > _numberOfParticles )
    {
      DCUtility.soundPopAtOrigin( OnBirthSound );
    }

    _numberOfParticles = number;
  }
}
