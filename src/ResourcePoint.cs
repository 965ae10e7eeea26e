using System;
using System.Collections.Generic;
using UnityEngine;
using BelvoTix;
using ObteZo;

/// <summary>
/// A capture point of Team mode (tag "ResourcePoint", a trigger). A tank takes it for its camp by
/// standing on it for occupyTime seconds while no tank of the other camp is on it; the taker's
/// owner then adds OCCUPY_SCORE to the taker's score, which counts for its camp. Every client
/// follows who stands on it; only the taker's owner adds the score, which the tank then syncs.
/// </summary>
public class ResourcePoint : MonoBehaviour
{
    public float occupyTime = 5f;

    public const int OCCUPY_SCORE = 100;

    /// <summary>
    /// The camp that holds the point (None until first taken).
    /// </summary>
    [NonSerialized]
    public Camp camp;

    /// <summary>
    /// The tanks standing on the point.
    /// </summary>
    [NonSerialized]
    public List<ResourcePointOccupier> occupiers = new List<ResourcePointOccupier>();

    private OccupationProcessBar processBar;

    private void Start()
    {
        GameObject ui = GameObject.Find("UI");
        if (ui != null && ui.GetComponent<TeamUIController>() != null)
        {
            processBar = ui.GetComponent<TeamUIController>().occupationProcessBar;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Tank" || collider.gameObject.tag == "Enemy")
        {
            Tank tank = collider.gameObject.GetComponent<Tank>();
            if (tank != null && !occupiers.Exists(a => a.Tank == tank))
            {
                occupiers.Add(new ResourcePointOccupier() { Tank = tank, EnterTime = Time.time });
                if (tank.gameObject == Tank.LocalPlayerInstance && tank.Camp != camp && processBar != null)
                {
                    processBar.StartProcess(occupyTime, this);
                }
            }
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        Tank tank = collider.gameObject.GetComponent<Tank>();
        if (tank != null)
        {
            occupiers.RemoveAll(a => a.Tank == tank);
            if (tank.gameObject == Tank.LocalPlayerInstance && processBar != null)
            {
                processBar.StopProcess(this);
            }
        }
    }

    private void Update()
    {
        // A tank that dies on the point is hidden without leaving the trigger, so it is dropped
        // here; the owner's client also removes it at once (Tank.RemoveFromResourcePoint).
        occupiers.RemoveAll(a => a.Tank == null || !a.Tank.gameObject.activeInHierarchy);
        if (occupiers.Count == 0)
        {
            return;
        }
        Camp first = occupiers[0].Tank.Camp;
        if (occupiers.Exists(a => a.Tank.Camp != first))
        {
            // Both camps stand on it: nobody makes progress, and the clocks start again.
            foreach (ResourcePointOccupier occupier in occupiers)
            {
                occupier.EnterTime = Time.time;
            }
            return;
        }
        if (first == camp)
        {
            return;
        }
        ResourcePointOccupier taker = occupiers.Find(a => Time.time - a.EnterTime >= occupyTime);
        if (taker != null)
        {
            camp = first;
            if (taker.Tank.rangerView != null && taker.Tank.rangerView.isMine)
            {
                taker.Tank.TotalScore += OCCUPY_SCORE;
            }
        }
    }
}
