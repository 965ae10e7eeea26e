/*
 * Fills a progress image over a given time while a resource point is being occupied, then hides
 * itself. Only the point that started the current run can stop it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OccupationProcessBar : MonoBehaviour {

    private float processTime;
    public Text txtTitle;
    public Image processImage;

    private float timeCache;
    private bool isStart = false;
    private ResourcePoint currentPoint;

    // Use this for initialization
    void Start () {
        txtTitle.text = GameData.getText("131");
    }
	
	// Update is called once per frame
	void Update () {
		if (isStart)
        {
            float time = Time.time - timeCache;
            // Example: with processTime 4, one second in gives a fill of 0.25; the bar hides once
            // more than 4 seconds have passed.
            float progress = time / processTime;
            processImage.fillAmount = progress;
            if (time > processTime)
            {
                isStart = false;
                gameObject.SetActive(false);
            }
        }
	}

    public void StartProcess(float time, ResourcePoint point)
    {
        processTime = time;
        timeCache = Time.time;
        isStart = true;
        gameObject.SetActive(true);
        currentPoint = point;
    }

    public void StopProcess(ResourcePoint point)
    {
        // A stop request from any other point is ignored, so leaving one point does not cancel
        // another point's run.
        if (point == currentPoint)
        {
            gameObject.SetActive(false);
            isStart = false;
        }
    }
}
