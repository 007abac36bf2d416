using UnityEngine;

public class UIBackground : MonoBehaviour {

    public UIPanel RootPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    // Only widens the texture, so it never shrinks after the panel gets narrower.
	    if (RootPanel.width > gameObject.GetComponent<UITexture>().width)
        {
            gameObject.GetComponent<UITexture>().width = (int) RootPanel.width;
        }
	}
}
