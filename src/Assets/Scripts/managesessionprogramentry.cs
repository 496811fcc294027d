/*
 * Builds one program list entry. It scans saved history records to mark the session as done, as
 * next to do, or neither, and unlocks it under set conditions. When pressed, it hands its id to
 * menumanager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class managesessionprogramentry : MonoBehaviour {

	public TextMeshProUGUI tmptitle;
	public TextMeshProUGUI tmpdescr;
	int id;

	int i;

	public GameObject objvalidate;
	public GameObject objnext;

	public GameObject objlock;

	public Color coltmpon;

	public void setupentry(int id2,string ttl,string descr)
	{
		id=id2;
		ttl=UppercaseFirst(ttl);
		tmptitle.text=ttl;
		tmpdescr.text=descr;
		bool ison=false;
		bool validated=false;
		bool iscurrent=false;

		i=0;
		// Reads history keys from index 0 upward. i only advances when a key is found, so after
		// the first gap the later passes recheck that same missing key and nothing past it is
		// read; at most 75 records are read.
		for(int n=0;n<75;n++)
		{
			if(PlayerPrefs.HasKey("101fitness_history_"+i.ToString()))
			{
				string[] str=PlayerPrefs.GetString("101fitness_history_"+i.ToString()).Split("&"[0]);
				int isession=int.Parse(str[0]);
				if(id==isession)
				{
					ison=true;
				}
				else if(id-1==isession)
				{
					validated=true;
				}
				i++;
			}
		}

		if(id==5000 || id==5100 || id==5200 || id==5300 || id==10000 || id==20000 || id==30000 || id==40000)
		{
			if(!validated && !ison)
			{
				validated=true;
				GetComponent<Image>().color=Color.white;
			}
		}

		if(PlayerPrefs.HasKey("101profitness") || id<5 || id==5000 || id==5100 || id==5200 || id==5300 || id==10000 || id==20000 || id==30000 || id==40000)
		{
			objlock.SetActive(false);
		}

		// A done session shows the check mark and never the next marker. For example, history
		// holding 3 and 4 makes entry 4 done and entry 5 next.
		if(ison)
		{
			validated=false;
		}

		objvalidate.SetActive(ison);
		objnext.SetActive(validated);
		if(validated)
		{
			GetComponent<Image>().color=Color.white;
			tmptitle.color=coltmpon;
		}
	}

	public void gogo()
	{
		GameObject.Find("menumanager").GetComponent<menumanager>().gosession(id);
	}
	string UppercaseFirst(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return string.Empty;
		}
		return char.ToUpper(s[0]) + s.Substring(1);
	}
}
