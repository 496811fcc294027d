/*
 * Shows a one-off localized question, either as a free-text field or as up to four answer buttons,
 * depending on a localized flag. Choosing an answer sends the player id, question and answer to
 * the backend and then closes the panel. Closing marks the question as answered in PlayerPrefs,
 * keyed by its text, and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class questionmanager : MonoBehaviour {


	[SerializeField]
	private TextMeshProUGUI tmpquestion;
	[SerializeField]
	private TextMeshProUGUI[] tmpsanswer;
	[SerializeField]
	private GameObject[] objsanswer;
	[SerializeField]
	private InputField fieldanswer;

	[SerializeField]
	private GameObject objbig;
	[SerializeField]
	private GameObject objbtntextfield;
	[SerializeField]
	private GameObject objtextfield;

	/// <summary>
	/// Time at which text editing last ended; clickclose ignores taps within 0.5 s of it.
	/// </summary>
	private float ftimeendedit;
	// Use this for initialization
	void Start () {
		ftimeendedit=0f;
		LocalizedString lgquestion=("question/question");
		tmpquestion.text=lgquestion;

		lgquestion=("question/textfield");
		if((string)lgquestion=="1")
		{
			objbtntextfield.SetActive(true);
			objtextfield.SetActive(true);

			// Submit stays disabled until the typed answer is longer than two characters.
			objbtntextfield.GetComponent<Button>().interactable=false;
		}
		else
		{
			objbtntextfield.SetActive(false);
			objtextfield.SetActive(false);
			for(int i=0;i<4;i++)
			{
				lgquestion=("question/answer"+i.ToString());
				// An option is shown only when its localized text is not empty, "0" or null.
				if((string)lgquestion!=string.Empty && (string)lgquestion!="0" && (string)lgquestion!=null)
				{
					objsanswer[i].SetActive(true);
					tmpsanswer[i].text=lgquestion;
				}
				else
				{
					objsanswer[i].SetActive(false);
				}
			}
		}
	}

	public void clicksmall()
	{
		objbig.SetActive(true);
	}

	public void clickclose()
	{
		// Close is ignored while the field is focused or within half a second of editing ending,
		// so a tap that ends editing does not also close the panel.
		if(fieldanswer.isFocused || Time.time<ftimeendedit+0.5f)
		{
			return;
		}
		PlayerPrefs.SetInt("answerquestion_"+tmpquestion.text,1);
		Destroy(transform.gameObject);
	}

	public void clickanswer(int val)
	{
		objbig.SetActive(false);
		ieanswer(val);
	}

	public void ontextfieldendedit()
	{
		ftimeendedit=Time.time;
		string str=fieldanswer.text;
		// E.g. "ab" keeps submit disabled, while "abc" enables it.
		if(str.Length>2)
		{
			objbtntextfield.GetComponent<Button>().interactable=true;
		}
		else
		{
			objbtntextfield.GetComponent<Button>().interactable=false;
		}
	}

	public void answertextfield()
	{
		objbig.SetActive(false);
		ieanswer(-1);
	}

	void ieanswer(int val)
	{
		string str=string.Empty;
		// A negative val means the free-text answer is sent; otherwise the localized option text
		// is sent.
		if(val>=0)
		{
			LocalizedString lgspeci=("question/answer"+val.ToString());
			str=lgspeci;
		}
		else
		{
			str=fieldanswer.text;
		}

		string playerid=PlayerPrefs.GetInt("101fitnessidplayer").ToString();
		string url="https://backend.example/101fitness/2_2/answerquestion.php?playerid="+playerid+"&question="+WWW.EscapeURL(tmpquestion.text)+"&answer="+WWW.EscapeURL(str);
		// The request starts when the WWW is created, and nothing waits for it.
		WWW www=new WWW(url);

		// Clearing the edit time lets the following clickclose pass its timing check.
		ftimeendedit=0f;
		clickclose();
	}
}
