/*
 * Takes a level index as the first RPC parameter and shows only that level, hiding every other
 * entry in the Levels list of the ControllerBase it finds.
 */
using UnityEngine;
using BelvoTix;

public class GlobalRPCCallBack : MonoBehaviour {


    public void ShowRandomLevelRPC(object[] param)
    {

        int randomIndex = (int)param[0];
        ControllerBase controllerBase = GameObject.FindObjectOfType<ControllerBase>();

        if (controllerBase != null && controllerBase.Levels != null && controllerBase.Levels.Count > 0)
        {
            foreach (var map in controllerBase.Levels)
            {
                map.gameObject.SetActive(false);
            }
            if (controllerBase.Levels[randomIndex] != null)
            {
                controllerBase.Levels[randomIndex].SetActive(true);
            }
        }

    }
}
