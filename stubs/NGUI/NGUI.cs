// Stand-in for NGUI (UIWidget, UISprite, UILabel, UITexture, UIPanel, UIButton, UICamera, EventDelegate,
// Localization): the members that the game's scripts call. Nothing is drawn; a click on a widget is the
// host's UICamera.Tap with the widget's name.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width;
	public int height;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UISprite : UIWidget
{
}

public class UILabel : UIWidget
{
	public string text;
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;

	// A panel without clipping spans the screen.
	public float width { get { return Screen.width; } }
	public float height { get { return Screen.height; } }
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UICamera : MonoBehaviour
{
	public bool useMouse = true;
	public bool useTouch = true;

	// NGUI finds the widget under the pointer by a ray; here the host names it.
	public static void Tap(string objectName)
	{
		UICamera camera = (UICamera)FindObjectOfType(typeof(UICamera));
		if (!camera || !(Application.platform == RuntimePlatform.Android ? camera.useTouch : camera.useMouse))
		{
			return;
		}
		GameObject target = Player.Find(objectName);
		UIButton button = target ? target.GetComponent<UIButton>() : null;
		if (button && button.isEnabled)
		{
			EventDelegate.Execute(button.onClick);
		}
	}
}

public class EventDelegate
{
	readonly MonoBehaviour target;
	readonly string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (target)
		{
			Player.Call(target, methodName, null);
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			d.Execute();
		}
	}
}

public class Localization
{
	static Localization current;

	public static Localization instance
	{
		get
		{
			if (current == null)
			{
				current = new Localization();
			}
			return current;
		}
	}

	public string currentLanguage;
}
