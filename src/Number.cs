/*
 * A floating label that plays its NumberAnim animation once and destroys itself when the animation
 * stops.
 */
using UnityEngine;

public class Number : MonoBehaviour
{
	public Color MyColor = Color.red;
	public UILabel MyLabel;

	private bool isAnimating;
	private Animation animation;

	void Awake()
	{
		animation = gameObject.GetComponent<Animation>();
	}
	
	void Update()
	{
		if (isAnimating)
		{
			// The color is applied again every frame, so it overrides any color the animation
			// sets.
			this.MyLabel.color = this.MyColor;

			if (animation.isPlaying)
			{
				// do nothing
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}
	}
	
	public void Animate(string text)
	{
		// Without an Animation component, the label never starts animating and is never destroyed.
		if(animation == null)
			return;

		this.MyLabel.text = text;
		
		gameObject.GetComponent<Animation>().Play("NumberAnim");
		isAnimating = true;
	}
}
