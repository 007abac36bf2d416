// Stand-in for iTween: each call adds an iTween component to the tweened object that steps with
// Time.deltaTime in its Update, sets the end value exactly when its time is up, sends its oncomplete and
// destroys itself. There is no time scale here, so "ignoretimescale" changes nothing.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens are components found by the name in their hash, so StopByName reaches them on one object
/// or across the whole world.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuad, easeInCubic }

	public string _name;

	Hashtable args;
	Action<float> apply;
	float time;
	float elapsed;
	EaseType ease;
	bool stopped;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		// An odd last argument is dropped silently here, unlike iTween, which logs an error and
		// returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// A warm-up of iTween's caches: there is nothing to warm up here.
	public static void Init(GameObject target)
	{
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		bool local = args.ContainsKey("islocal") && (bool)args["islocal"];
		Vector3 from = local ? t.localPosition : t.position, to = (Vector3)args["position"];
		Launch(target, args, e =>
		{
			if (local)
			{
				t.localPosition = Lerp(from, to, e);
			}
			else
			{
				t.position = Lerp(from, to, e);
			}
		});
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Vector3 from = target.transform.localEulerAngles, to = (Vector3)args["rotation"];
		// Each Euler angle runs straight from start to end, while iTween turns the shorter way
		// around the circle.
		Launch(target, args, e => target.transform.localEulerAngles = Lerp(from, to, e));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Vector3 from = target.transform.localScale, to = (Vector3)args["scale"];
		Launch(target, args, e => target.transform.localScale = Lerp(from, to, e));
	}

	public static void AudioTo(GameObject target, Hashtable args)
	{
		AudioSource source = args.ContainsKey("source") ? (AudioSource)args["source"] : target.audio;
		float from = source.volume, to = Convert.ToSingle(args["volume"]);
		Launch(target, args, e => source.volume = Lerp(from, to, e));
	}

	public static void StopByName(string name)
	{
		foreach (iTween tween in Player.Components<iTween>(false))
		{
			tween.Stop(name);
		}
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Stop(name);
		}
	}

	static void Launch(GameObject target, Hashtable args, Action<float> apply)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.apply = apply;
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
		tween._name = args["name"] as string;
	}

	void Stop(string name)
	{
		if (_name == name)
		{
			stopped = true;
			Destroy(this);
		}
	}

	void Update()
	{
		if (stopped)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float done = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		apply(Ease(done));
		if (done < 1)
		{
			return;
		}
		stopped = true;
		Destroy(this);
		string onComplete = args["oncomplete"] as string;
		if (onComplete != null)
		{
			GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			target.SendMessage(onComplete, args["oncompleteparams"]);
		}
	}

	float Ease(float t)
	{
		switch (ease)
		{
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		case EaseType.easeInCubic:
			return t * t * t;
		default:
			return t;
		}
	}

	static float Lerp(float from, float to, float t)
	{
		return t >= 1 ? to : from + (to - from) * t;
	}

	static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		return new Vector3(Lerp(from.x, to.x, t), Lerp(from.y, to.y, t), Lerp(from.z, to.z, t));
	}
}
