/*
 * A press-and-release button for skill categories. Pressing tints the image, enlarges the icon to
 * 1.1 scale and reports Tag through onSelected. Releasing restores both and calls onRelease.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillSelectToggle : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
	public int Tag;
	
	private Image _image;
	
	private bool _isSelected = false;

	public Image icon;

	public Action<int> onSelected;

	public Action onRelease;
	
	void Start ()
	{
		// _image is cached here, so the pointer handlers rely on Start having run.
		_image = this.GetComponent<Image>();
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		_image.color=ColorUtils.hexToColor("DBE2AEFF");
		_isSelected = true;
		icon.transform.localScale = new Vector3 (1.1f, 1.1f);
		if(onSelected!=null){
			onSelected(this.Tag);
		}
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		_image.color=ColorUtils.hexToColor("0x3D3C2500");
		_isSelected = false;
		icon.transform.localScale = Vector3.one;
		if (onRelease != null) {
			onRelease ();
		}
	}

}
