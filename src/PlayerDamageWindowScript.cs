/*
 * Shows a full-screen damage overlay that fades in and then out over DURATION, and destroys itself
 * when done. SetType shows only the border child and plays only the sound child that match the
 * overlay type.
 */
using UnityEngine;

public class PlayerDamageWindowScript : MonoBehaviour
{
	private float startTime;
	private UIWidget myUIWidget;

	public float DURATION = 0.5f;
	
	public enum OverlayType
	{
		Blood = 0,
		Electricity = 1,
		Acid = 2,
		
		Count = 3,
	}

	void UpdateAlpha()
	{	
		if (!myUIWidget)
		{
			return;
		}
		
		float playTime = Time.time - startTime;
		float ratio = playTime / DURATION;
		
		if (ratio >= 1)
		{
			// destroy reference
			GameObject.Destroy(gameObject);
		}
		else
		{
			// The alpha follows a triangle. With DURATION 0.5, the ratio 0.25 gives an alpha of
			// 0.5, the ratio 0.5 gives a peak of 1, and the ratio 0.75 gives 0.5 again.
			myUIWidget.alpha = (ratio < 0.5f) ? ratio * 2.0f : 1.0f - (ratio - 0.5f) * 2.0f;
		}
	}

	public void SetType(OverlayType type)
	{
		Transform[] borders = new Transform[(int)OverlayType.Count];
		Transform[] sounds = new Transform[(int)OverlayType.Count];

		int borderCounter = 0;
		int soundsCounter = 0;

		// Children are gathered in hierarchy order, so the n-th Border or Sound child must match
		// OverlayType value n.
		int count = this.transform.childCount;
		for(int i = 0 ; i < count ; ++i)
		{
			Transform child = this.transform.GetChild(i);
			if(child.name.Contains("Border"))
			{
				borders[borderCounter++] = child;
			}
			if(child.name.Contains("Sound"))
			{
				sounds[soundsCounter++] = child;
			}
		}

		// show only the border of the given type
		for(int i = 0 ; i < (int)OverlayType.Count ; ++i)
		{
			if(borders[i])
			{
				borders[i].gameObject.SetActive((type == (OverlayType)i));
			}
		}

		if(sounds[(int)type])
		{
			sounds[(int)type].gameObject.audio.Play();
		}
	}
	
	void Start()
	{
		startTime = Time.time;
		
		myUIWidget = GetComponent<UIWidget>();
		
		if (!myUIWidget)
		{
			Debug.LogError("UIWidget component not found in PlayerDamageWindow.");
		}
		
		UpdateAlpha();
	}
	
	void Update()
	{
		UpdateAlpha();
	}
}
