/*
 * Keeps an integer between imin and imax inside an input field, changed by plus and minus buttons
 * or by typing, and starts at istart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class manageuporless : MonoBehaviour, ISelectHandler {

    public int imax, imin,istart;
    public int ival;

    public InputField field;
	// Use this for initialization
	void Start () {
        ival = istart;
        field.text = ival.ToString();

	}

    public void clickmore()
    {
        Debug.Log("Clicke more");
        // Routing through oneditend applies the bounds, so at imax this leaves the value
        // unchanged.
        oneditend((ival + 1).ToString());
    }
    public void clickless()
    {
        Debug.Log("Clicke less");
        oneditend((ival - 1).ToString());
    }

    public void oneditend(string str)
    {
        int itemp = 0;
        // Blank or unparseable text becomes 0, and any out-of-range result is ignored, so the
        // field falls back to showing ival.
        if (str == string.Empty || str==" ")
        {
            itemp = 0;
        }
        else
        {
            int.TryParse(str, out itemp);
        }
        if (itemp <= imax && itemp >= imin)
        {
            ival = itemp;
        }
        field.text = ival.ToString();
       
    }

    public void OnSelect(BaseEventData eventData)
    {
        // The field is cleared so the user can type fresh; leaving it empty then tries 0.
        field.text = string.Empty;

        Debug.Log(gameObject.name + " was selected");
    }
}
