using DG.Tweening;
using BelvoTix;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static helpers for on-screen notices; all lookups go through the GameObject named "UI", and
/// nothing is shown when it is absent.
/// </summary>
public class TipsUtils : MonoBehaviour
{
    private static ConfirmPanel confirmPanel;
	private static Queue<string> operations;
	private static bool isActive = false;

    public TipsUtils()
	{		
	}
    /// <summary>
    /// 显示一个提示框
    /// </summary>
    /// <param name="text"></param>
    public static void ShowTips(string text)
	{
		//1.找到之前的一个提示框
		GameObject oldTips=GameObject.FindGameObjectWithTag("Tips");
		// Only one notice tagged "Tips" is kept; the previous one is removed before the new one is
		// built.
		if(oldTips!=null)
		{
			Destroy(oldTips);
		}
		//2.创建一个新的提示框
		//2.1找到画布
		GameObject ui=GameObject.Find("UI");
		if(ui!=null)
		{
			//2.1.1动态创建预设体
			UnityEngine.Object prefab=Resources.Load("Prefabs/Tips");
			//2.1.2实例化预设体
			GameObject tips= Instantiate(prefab,Vector3.zero,Quaternion.identity) as GameObject;
			//挂对象
			tips.transform.SetParent(ui.transform,false);
			//2.1.3修改提示框中的文本
			tips.GetComponentInChildren<Text>().text=text;
		}
	}
	/// <summary>
	/// The confirm window is created once and reused, so each call overwrites the handlers left by
	/// the previous call.
	/// </summary>
	public static void ShowConifrmPanel(string content, ConfirmHandleDelegate okEventHanel, ConfirmHandleDelegate cancelEventHanel, bool canClose = true) {
		GameObject uiObject = GameObject.Find ("UI");
		if (uiObject != null) {
			if (confirmPanel == null) {
				//当实例化Panel的时候，不指定父对象，在该方法中指定父对象
				GameObject prefab = Resources.Load<GameObject>("Prefabs/ConfirmWindow");
				GameObject go = UnityEngine.Object.Instantiate<GameObject>(prefab, uiObject.transform);
				confirmPanel = go.GetComponent<ConfirmPanel>();
			}
				
			confirmPanel.txtContent.text = content;
			confirmPanel.okEventHandel = okEventHanel;
			confirmPanel.cancelEventHandel = cancelEventHanel;
			// When canClose is false the cancel button is hidden, so the ok handler is the only
			// way out.
			if (canClose) {
				confirmPanel.btnCancel.gameObject.SetActive(true);
			} else {
				confirmPanel.btnCancel.gameObject.SetActive(false);						
			}
			confirmPanel.Show ();
		}
	}
    /// <summary>
    /// 显示玩家被击杀提示信息
    /// </summary>
    /// <param name="content"></param>
    public static void ShowKillTips(string content)
	{
		if(operations==null)
		{
			operations=new Queue<string>();
		}
			
		// Content is queued unless it equals the first waiting entry; waiting entries stay queued.
		if(operations.Count==0||operations.Peek()!=content)
		{
			operations.Enqueue(content);//入队	
		}
	
		// While a notice is animating, new content only waits in the queue; the completion
		// callback starts the next one.
		if(!isActive)
		{
			startQueue();
		}
	}
	//提示框：创建一个提示框-->延迟2.5s
	//提示框：再创建一个提示框-->延迟2.5s 顶掉第一个提示框
	public static void startQueue()
	{
		// On an empty queue isActive stays false, so the next ShowKillTips restarts the chain.
		if(operations.Count>0)
		{
			//执行并把操作从队列中删除
			string str=operations.Dequeue();
			GameObject ui=GameObject.Find("UI");
			// Without a "UI" object the entry is dropped and isActive stays false, so the next
			// notice starts the chain again.
			if(ui!=null)
			{
				isActive=true;
				//2.1.1动态创建预设体
				UnityEngine.Object prefab=Resources.Load("Prefabs/KillTips");
				//2.1.2实例化预设体
				GameObject currentTips= Instantiate(prefab,Vector3.zero,Quaternion.identity) as GameObject;
				//设置父对象
				currentTips.transform.SetParent(ui.transform,false);
				currentTips.GetComponentInChildren<Text>().text=str;
				//向上飘X距离
				//绑定的脚本 DoTween
				//第一个参数，Y的目标值
				//第二个参数，持续时间
				currentTips.transform.DOLocalMoveY(200.0f, 2.7f).OnComplete(() => {
                    //飘的动画完成后执行的代码段
                    //1.关闭提示框，2.进行下一个提示信息展示
                    Destroy(currentTips.gameObject);
					isActive=false;
					//启动下一个提示
					startQueue();
				});
			}
		}
	}
}
