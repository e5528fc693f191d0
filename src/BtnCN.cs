using Alrenix.StackJump.Shop;
using UnityEngine;
using UnityEngine.UI;

public class BtnCN : MonoBehaviour
{
    [SerializeField]
    private Text charTxt, temTxt;

	// Use this for initialization
	void Start ()
    {
        // The labels are read once at Start, so a later language change does not update them.
        charTxt.text = Lang.Instance().getWord("CHARACTERS");
        temTxt.text = Lang.Instance().getWord("THEMES");
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
