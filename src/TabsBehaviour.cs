/*
 * Switches between parallel arrays of tab buttons and panes. ChangeTab shows only the pane at the
 * given index and recolours each button as active or inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabsBehaviour : MonoBehaviour {

	public Button[] tabs;

	public GameObject[] panes;
			
	public Color ActiveNavBackground;
	public Color ActiveNavColor;
	public Color NavBackground;
	public Color NavColor;

	public void ActivateAll(){
	
		foreach(GameObject gameObject in panes){
		
			gameObject.SetActive(true);
		}
	}

	public void ChangeTab(int index){

		// Both arrays are indexed by i, so tabs needs at least as many entries as panes. An index
		// outside the range hides every pane and marks every tab inactive.
		for (int i = 0; i < panes.Length; i++) {

			panes [i].SetActive (i == index);
			ActivateButton(tabs[i], i == index);
		}
	}

	protected void ActivateButton(Button button, bool activate){

		// Starts from the inactive colours and overwrites them when active. Normal, highlighted
		// and pressed share one colour, so hovering or pressing does not change the look.
		Color color = NavColor;
		ColorBlock colorBlock = button.GetComponent<Button>().colors;
		colorBlock.normalColor = NavBackground;
		colorBlock.highlightedColor = NavBackground;
		colorBlock.pressedColor = NavBackground;
		if(activate){
			color = ActiveNavColor;
			colorBlock.normalColor = ActiveNavBackground;
			colorBlock.highlightedColor = ActiveNavBackground;
			colorBlock.pressedColor = ActiveNavBackground;
		}
		// ColorBlock is a struct, so the edited copy has to be assigned back to take effect.
		button.GetComponent<Button>().colors = colorBlock;
		button.GetComponentInChildren<Text>().color = color;
	}
}
