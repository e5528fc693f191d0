using UnityEngine;
using UnityEngine.UI;

public class TCN : MonoBehaviour
{
	[SerializeField]
	private Text tile;

	// Use this for initialization
	void Start()
	{
		// The title is read once at Start, so a later language change does not update it.
		tile.text = Lang.Instance().getWord("I'M NOT CALLED PIG HEAD THREE");
	}
	
	// Update is called once per frame
	void Update()
	{

	}
}
