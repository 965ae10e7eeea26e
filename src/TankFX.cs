/*
 * Switches a tank's particle effects on and off by FX value. getFxObj maps each value to one of
 * ten object fields, ShowFX activates and plays the mapped object, and HideFX deactivates it and
 * stops its particle systems, including child systems. An unmapped value or an unassigned field
 * only logs a warning.
 */
using UnityEngine;


public class TankFX : MonoBehaviour {

    public GameObject itemPickFX;
    public GameObject hitIceFX;
    public GameObject positionedFX;
    public GameObject shieldFX;
    public GameObject healFX;
    public GameObject fireSuppressionFX;
    public GameObject sonicStrikeFX;
    public GameObject violentFX;
    public GameObject overloadArcFX;
    public GameObject powerUpFX;

    public void ShowFX(FX fx) {
        GameObject fxObj = getFxObj(fx);
        if (fxObj != null) {
            playParticleSystem(fxObj);
        } else {
            Debug.LogWarning(fx + " is not found");
        }
    }

    public void HideFX(FX fx) {
        GameObject fxObj = getFxObj(fx);
        if (fxObj != null) {
            stopParticleSystem(fxObj);
        } else {
            Debug.LogWarning(fx + " is not found");
        }
    }

    /// <summary>
    /// FX values not listed here return null, which both callers report as not found.
    /// </summary>
    private GameObject getFxObj(FX fx) {
        GameObject fxObj = null;
        switch (fx) {
            case FX.Heal:
                fxObj = healFX;
                break;
            case FX.HitIce:
                fxObj = hitIceFX;
                break;
            case FX.Shield:
                fxObj = shieldFX;
                break;
            case FX.ItemPick:
                fxObj = itemPickFX;
                break;
            case FX.FireSuppression:
                fxObj = fireSuppressionFX;
                break;
            case FX.SonicStrike:
                fxObj = sonicStrikeFX;
                break;
            case FX.Violent:
                fxObj = violentFX;
                break;
            case FX.Position:
                fxObj = positionedFX;
                break;
            case FX.OverlaodArc:
                fxObj = overloadArcFX;
                break;
            case FX.PowerUp:
                fxObj = powerUpFX;
                break;
        }

        return fxObj;
    }

    private void playParticleSystem(GameObject fxObj) {
        if (fxObj != null) {
            fxObj.SetActive(true);
            // The object must carry a ParticleSystem component at its root; it is activated first
            // so that the system is active when Play is called.
            fxObj.GetComponent<ParticleSystem>().Play();
        } else {
            Debug.LogWarning("FX object is NULL");
        }
    }

    private void stopParticleSystem(GameObject fxObj) {
        if (fxObj != null) {
            // Deactivated before Stop, and Stop(true) also stops child particle systems.
            fxObj.SetActive(false);
            fxObj.GetComponent<ParticleSystem>().Stop(true);
        } else {
            Debug.LogWarning("FX object NULL");
        }
    }

}
