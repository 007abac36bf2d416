/*
 * An enemy that the player damages by tapping while its window has focus. Window calls Focus and
 * Blur, and Unhide reveals a hidden enemy. The looping sound plays only while the enemy is both
 * focused and visible. When its life reaches zero it runs its delegate list, spawns a death effect
 * and deactivates itself; Window polls CurrentLife to end the fight.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {
	
	public bool Active = true;
	public bool Hidden = true;
	
	public int LifePoints = 100;
	
	public Color Color1 = Color.white;
	public Color Color2 = new Color(1, 1, 1, 0);
	
	public UISprite Img1;
	public UISprite Img2;
	
	public List<EventDelegate> DelegateList = new List<EventDelegate>();
	
	public WindowDirection DirectionToKickPlayer;
	
	public Transform EnemyDeathParticleSystem;
	
	/// <summary>
	/// Life left in the current fight. It is refilled from LifePoints by Reset, which runs in Awake
	/// and when the window loses focus mid-fight.
	/// </summary>
	private int currentLife;
	public int CurrentLife { get { return currentLife; } }
	
	private bool IsFocus;
	
	//-------------------------------------------------------------------------
	
	private void Awake() {
		Reset();
	}
	
	private void Start() {
		gameObject.SetActive(! Hidden);
	}
	
	private void Update() {
		// Reapplies the two colours every frame while focused and visible, so changes to Color1
		// and Color2 show at once.
		if (IsFocus && ! Hidden) {
			Img1.color = Color1;
			Img2.color = Color2;
		}
	}
	
	public void Unhide() {
		Hidden = false;
		gameObject.SetActive(true);
		
		if (IsFocus) {
			StartSoundLoop();
		}
	}
	 
	public void Focus() {
		IsFocus = true;
		
		if (! Hidden) {
			StartSoundLoop();
		}
	}
	
	public void Blur() {
		StopSoundLoop();
		
		IsFocus = false;
	}
	
	/// <summary>
	/// Reset refills life and colours but leaves Active unchanged, so a killed enemy stays
	/// inactive.
	/// </summary>
	public void Reset() {
		currentLife = LifePoints;
		Color1 = Color.white;
		Color2 = new Color(1, 1, 1, 0);
		Img1.color = Color1;
		Img2.color = Color2;
	} 
	
	public void Tap() {
		// Taps are ignored while hidden, dead or unfocused; each accepted tap deals the player's
		// current power.
		if (Hidden || ! Active || ! IsFocus) {
			return;
		}
		
		int damage = GameplayController.Instance.PlayerPower;
		ReceiveDamage(damage);
	}
	
	public void ReceiveDamage(int points) {
		if (Active) {
			
			// Clamped at zero. With 30 life and 50 damage, life becomes 0 rather than -20, which
			// is what Window.Update checks for.
			currentLife = Mathf.Max(0, currentLife - points);
			if (currentLife <= 0) {
				Active = false;
				EventDelegate.Execute(DelegateList);
				
				if (EnemyDeathParticleSystem != null) {
					Vector3 createPosition = transform.position;
					// The death effect is placed at z -10 under the same parent as the enemy, then
					// drawn on the Particles sorting layer.
					createPosition.z =-10;
					Transform e = (Transform)Instantiate(EnemyDeathParticleSystem, createPosition, Quaternion.identity);
					e.parent = transform.parent;

					e.renderer.sortingLayerName = "Particles";
				}
				
				this.gameObject.SetActive(false);
			}
			else {
				this.gameObject.GetComponent<Animation>().Play("EnemyHit");
				GameplayController.Instance.ShowDamagePoints(GameplayController.Instance.PlayerPower, this.gameObject.transform.position);
				AudioSource.PlayClipAtPoint(GameplayController.Instance.SomethingFeltOrWasHitSound, Vector3.zero);
			}
		}
	}
	
	public void StartSoundLoop() {
		// The sound only plays if a clip is assigned to this object's AudioSource.
		if (audio.clip) {
			audio.Play();
		}
	}
	
	public void StopSoundLoop() {
		if (audio.clip) {
			audio.Stop();
		}
	}
	
	//-------------------------------------------------------------------------
	
}
