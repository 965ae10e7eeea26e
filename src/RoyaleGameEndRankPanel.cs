/*
 * Rank screen shown after a match. ShowRank draws the pre-match rank by subtracting the change
 * from the saved rank, and it keeps the change so OnEnable can play a star-gained or star-lost
 * animation. ChangeRank redraws the panel at the saved rank. RanderRank maps a rank value to a
 * ladder level and shows one star for each point above that level's start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoyaleGameEndRankPanel : MonoBehaviour {

	public Text txtTitle;//标题
	public Image imageRank;//段位的图片
	public GameObject contentPanel;//星星父级容器
	public GameObject startPerfab;//星星prefab
	public Text txtRankTitle;//段位名称
	public Button btnKnow;//点击确定
    public GameObject gameEndDataPanel;//结算界面
    public Image animationImage; //星星动画

    private int currnetAddRank;//当前段位


	// Use this for initialization
	void Start () {
		
		txtTitle.text = GameData.getText ("49");
		btnKnow.transform.GetComponentInChildren<Text> ().text = GameData.getText ("115");

    }
	
    private void OnEnable()
    {
        //播放星星的动画
        Animator animator = animationImage.GetComponent<Animator>();
        // Only changes of exactly +1 or -1 animate. ShowRank must run before the panel is enabled,
        // or this check reads the old value.
        if (currnetAddRank == 1)
        {
            animationImage.gameObject.SetActive(true);
            animator.Play("StarGetAnimation");
        }
        else if (currnetAddRank == -1)
        {
            animationImage.gameObject.SetActive(true);
            animator.Play("StarDisappearAnimation");
        }
    }

    /// <summary>
    /// 点击确定按钮
    /// </summary>
	public void ButtonNextClick()
	{
        this.gameObject.SetActive(false);
        gameEndDataPanel.GetComponent<BelvoTix.UIPanelBase>().Show(true);

    }




	/// <summary>
	/// 结算展示星星
	/// </summary>
	/// <param name="addRank">Add rank.</param>
	public void ShowRank(int addRank)
	{
		UserData data = GlobalManager.getUserData ();

		int currentRank = data.Rank;


		currentRank -= addRank;

		RanderRank (currentRank);

		currnetAddRank = addRank;

	}

	/// <summary>
	/// 显示当前段位
	/// </summary>
	/// <param name="rank">Rank.</param>
	public void RanderRank(int rank)
	{
		//获取所有的段位
		List<LadderLevelData> levels = GameData.getAllData<LadderLevelData> ();

		LadderLevelData currentData = new LadderLevelData ();//当前段位
		int index = 0;//当前段展示多少个星
		if (rank < 0) {
			rank = 0;
		}
		// Any rank at or above the last level's start is clamped to it, so it lands on the top
		// level with zero stars.
		if (rank > levels [levels.Count - 1].Rank) {
			rank = levels [levels.Count - 1].Rank;
		}
		// Levels are expected in rising Rank order. With level starts 0, 3 and 7, rank 5 falls in
		// the level starting at 3 and shows 2 stars.
		for (int i = 0; i < levels.Count; i++) {
			if (i != levels.Count - 1) {
				if (rank >= levels [i].Rank && rank < levels [i + 1].Rank) {
					currentData = levels [i];
					break;
				}
			} else {
				if (rank >= levels [i].Rank) {
					currentData = levels [i];
				}
			}
		}


		index = rank - currentData.Rank;

		txtRankTitle.text = currentData.Title;
		imageRank.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Graphics/UI/Sliced Images/rank_0" + currentData.ID);

		//展示段位
		contentPanel.RemoveAllChildren ();

		for (int i = 0; i < index; i++) {
			Instantiate (startPerfab, contentPanel.transform);
		}


	}

	public void ChangeRank()
	{
		UserData data = GlobalManager.getUserData ();
		RanderRank (data.Rank);
	}
}
