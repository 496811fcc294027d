/*
 * Drives a nutrition search list: changesearch swaps the cancel and loop icons as the query text
 * changes, and gosearch clears earlier result rows and starts loadsearch. loadsearch fetches
 * results over WWW and instantiates one prefab row per record under objparent. On error or no
 * match, a single row with a localized message is added instead. The class field i is reused as
 * the loop index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using TMPro;

public class managesearchcalorie : MonoBehaviour
{

    public GameObject objprefab;
    public GameObject objparent;

    public GameObject objcancel;
    public GameObject objloopleft;
    public GameObject objloopmiddle;

    public GameObject objempty;

    private int i;
    /// <summary>
    /// Scale given to every new row, because SetParent keeps the world transform and can otherwise
    /// leave the row scaled to suit the parent canvas.
    /// </summary>
    private Vector3 v3size = new Vector3(1f, 1f, 1f);

    public void changesearch(string str)
    {
        if (str == string.Empty)
        {
            objcancel.SetActive(false);
            objloopleft.SetActive(false);
            objloopmiddle.SetActive(true);
        }
        else
        {
            objcancel.SetActive(true);
            objloopleft.SetActive(true);
            objloopmiddle.SetActive(false);
        }
    }

    public void gosearch(string str)
    {
        // Pending loadsearch coroutines are stopped first so an older request cannot add rows
        // after the list has been cleared.
        StopAllCoroutines();
        GameObject[] objs = GameObject.FindGameObjectsWithTag("calorielist");

        foreach (GameObject obj in objs)
        {
            Destroy(obj);
        }
        objempty.SetActive(false);

        if (str != string.Empty)
        {
            StartCoroutine(loadsearch(str));
        }
    }

    IEnumerator loadsearch(string str)
    {

        // The language code is the localized value of the term lg, and the query is URL-escaped
        // before both go into the query string.
        LocalizedString _MyLocalizedString = "lg";
        string strlg = _MyLocalizedString;
        string strsearch = WWW.EscapeURL(str);
        string url = "https://api.backend.example/101fitness/2_2/101fitness_search_nutrition2_2.php?lg=" + strlg + "&search=" + strsearch;
        WWW www = new WWW(url);

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            error();
        }
        else
        {
            // A body of "-1" is treated like a transport error, and "0" as no match.
            if (www.text == "-1")
            {
                error();
            }
            else if (www.text == "0")
            {
                resultisempty();
            }
            else
            {
                // pas d'erreur // 

                string[] splitResult = www.text.Split('?');

                // Records are separated by '?' and fields by '}'; only fields 0 and 1 reach
                // showinfo, so "Apple}52?Bread}265" yields two rows.
                for (i = 0; i < splitResult.Length; i++)
                {
                    string[] entryresult = splitResult[i].Split('}');
                    GameObject newnutrition = Instantiate(objprefab);
                    newnutrition.transform.SetParent(objparent.transform);
                    newnutrition.GetComponent<RectTransform>().localScale = v3size;
                    newnutrition.GetComponent<entrycalorieinfo>().showinfo(entryresult[0], entryresult[1]);
                }
            }
        }
    }

    void resultisempty()
    {
        LocalizedString _MyLocalizedString = "nutrition/empty";
        GameObject newentry = Instantiate(objprefab);
        newentry.transform.SetParent(objparent.transform);
        newentry.GetComponent<RectTransform>().localScale = v3size;
        newentry.GetComponent<entrycalorieinfo>().showinfo(_MyLocalizedString, string.Empty);
    }



    void error()
    {
        LocalizedString _MyLocalizedString = "nutrition/error";
        GameObject newentry = Instantiate(objprefab);
        newentry.transform.SetParent(objparent.transform);
        newentry.GetComponent<RectTransform>().localScale = v3size;
        newentry.GetComponent<entrycalorieinfo>().showinfo(_MyLocalizedString, string.Empty);
    }
}
