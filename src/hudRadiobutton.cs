/*
 * Radio-button group in which each child's first child holds the indicator renderer, and only the
 * selected one is shown. Start shows the child at index selectedButton; click shows the clicked
 * child and stores its index.
 */
using UnityEngine;

public class hudRadiobutton : MonoBehaviour
{
	public int selectedButton;
	
	void Start()
	{
		int count = 0;
		foreach(Transform child in transform)
		{
				if(count == selectedButton)
				{
					child.GetChild(0).GetComponent<Renderer>().enabled = true;
				}
				else
				{
					print("turn off render on " + child.GetChild(0).name);
					child.GetChild(0).GetComponent<Renderer>().enabled = false;
				}
				count++;
		    print("child of radios=" + child.name);
		}
	}

	public void click( GameObject btn ){
		print("click radio=" + btn.name);
		int count = 0;
		foreach(Transform child in transform)
		{
				print("looking for " + btn + " compare to " + child);
				// btn must be a direct child. If nothing matches, every indicator is hidden and
				// selectedButton keeps its old value.
				if(btn.transform == child)
				{
					print ("found btn...");
					child.GetChild(0).GetComponent<Renderer>().enabled = true;
					selectedButton = count;
				}
				else
				{
					print("not found btn...");
					child.GetChild(0).GetComponent<Renderer>().enabled = false;
				}
				count++;
		}
	}
}
