/*
 * Shows the player's last chosen ship as a hovering preview for weapon display. InitPlanes must
 * run before SetWeaponLv or GetTiltManager, because it creates the FireManager and TiltManager
 * they use. Disabling the component stops shooting and destroys the preview.
 */
using UnityEngine;

public class WeaponCameraManager : MonoBehaviour
{
    public GameObject anchor;
    private FireManager fm;
    private TiltManager tm;
    public Vector3 planeScale;

    public WeaponCameraManager()
    {
        // Default scale, used when no serialized value replaces it.
        this.planeScale = Vector3.one;
    }

    private void OnDisable()
    {
        if (this.fm)
        {
            // Firing is stopped before the preview ship is destroyed.
            this.fm.shooting = false;
            Destroy(this.fm.gameObject);
        }
    }

    public void InitPlanes(int type)
    {
        int playerID = DataClass.Instance.userData.Lastship - 1;
        string prefabName = string.Format("Player{0:000}", playerID);
		this.fm = PrefabProvider.Instance.InstancePrefab(prefabName, null, anchor).GetComponent<FireManager>();
        this.fm.transform.localScale = this.planeScale;
        this.fm.ManualInit();
        this.tm = this.fm.gameObject.GetComponent<TiltManager>();
        // Tilt rotation is turned off so the hover motion added next does not bank the preview.
        this.tm.dontRotate = true;
        DCHoverMove hoverMove = this.fm.gameObject.AddComponent<DCHoverMove>();
        hoverMove.speed = 1f;
        hoverMove.range = 1f;
        hoverMove.x = true;
        hoverMove.y = true;
        hoverMove.MoveAnim();
        // type 1 previews the secondary weapon at level 0; any other value previews the primary
        // weapon.
        if (type == 1)
        {
            this.fm.BulletLevelChange(playerID, "secondlyweaponlv", 0);
            return;
        }
        this.fm.BulletLevelChange(playerID, "primaryweaponlv", 0);
    }

    public void SetWeaponLv(int primary, int secondary)
    {
        // Uses the same 1-based Lastship conversion as InitPlanes and needs the fm set there.
        int lastship = DataClass.Instance.userData.Lastship - 1;
        this.fm.BulletLevelChange(lastship, "primaryweaponlv", primary);
        this.fm.BulletLevelChange(lastship, "secondlyweaponlv", secondary);
    }

    public TiltManager GetTiltManager()
    {
        if (this.tm == null)
        {
            Debug.Log("tm : null");
        }
        return this.tm;
    }
}
