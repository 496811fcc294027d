/*
 * Lists recipes from the listexo component on the "listsport" object, filtered by category, opens
 * one recipe in a detail panel, and stores each recipe's saved state in PlayerPrefs under a key
 * built from its title. clickshowcat rebuilds the list by destroying the tagged entries and adding
 * one prefab per distinct title, giving each entry its index into the recipe array and this
 * object. clickshowreset fills the panel from that index, then a coroutine resets the scroll and
 * swaps in a full image, downloading and caching it under persistentDataPath the first time.
 * Saving or marking a recipe done sets ischangesave, so closing the panel rebuilds the current
 * category list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System.IO;
using I2.Loc;

public class managenutri : MonoBehaviour {

    public GameObject objme;
    public GameObject objprefab;
    public GameObject objparent;
    public GameObject objshowrecipe;
    public GameObject objprogram;
    
    public TextMeshProUGUI tmptitlerecipe;
    public TextMeshProUGUI tmpdescrrecipe;
    public TextMeshProUGUI tmpminute;
    public TextMeshProUGUI tmpperson;
    public TextMeshProUGUI tmpingredient;
    public TextMeshProUGUI tmpcal;
    public TextMeshProUGUI tmpstep;
    public Image imgrecipe;
    public Toggle togsaved;

    /// <summary>
    /// These are loop counters kept as fields; clickshowcat loops with i while alreadyshow, called
    /// inside that loop, uses i2, so the two loops don't share a counter.
    /// </summary>
    private int i;
    private int i2;
    /// <summary>
    /// Index of the recipe open in the detail panel; clicksave, clickdonerecipe and loadfullimage
    /// read it back.
    /// </summary>
    private int recipeid;
    /// <summary>
    /// Category last shown; clickcloserecipe reuses it to rebuild the same list.
    /// </summary>
    private int showcat;
    /// <summary>
    /// Set when the saved state changes, then read and cleared by clickcloserecipe.
    /// </summary>
    private bool ischangesave;

    public RectTransform scrollshowrecipe;
    public RectTransform scrolllistrecipe;
    public RectTransform scrollshowcalorie;

    /// <summary>
    /// Matches recipes on type and skips a title already added, so recipes that share a title
    /// appear once. For example, types [1,2,1] with titles [A,B,A] and val 1 give one entry, for
    /// index 0.
    /// </summary>
    public void clickshowcat (int val) {
        showcat = val;
        // Removes the entries of the previous category first, otherwise they would pile up under
        // objparent.
        resetprevious();
        List<string> tempListTitleshow = new List<string>();
        GameObject objentry;
        for (i = 0; i < GameObject.Find("listsport").GetComponent<listexo>().listrecipes.Length; ++i)
        {
            if (GameObject.Find("listsport").GetComponent<listexo>().listrecipes[i].type == val)
            {
                string str = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[i].title;
                if (!alreadyshow(str, tempListTitleshow))
                {
                    tempListTitleshow.Add(str);
                    string strdescr = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[i].description;
                    string strimg = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[i].image;
                    Sprite spr = Resources.Load<Sprite>("listrecipes/" + strimg);
                    objentry = Instantiate(objprefab);
                    objentry.transform.SetParent(objparent.transform);
                    // Reparenting keeps world scale by default, which can change local scale, so
                    // it is forced back to 1.
                    objentry.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                    // Passes the array index i, not the entry's position in the list.
                    objentry.GetComponent<manageentryrecipe>().gosetup(i, str, strdescr, spr, objme);
                }
            }
        }
        // Puts the list back at the top after a 0.1 s wait.
        StartCoroutine(waitandscrollreplace());
    }

    //test if recipe has already been show in the listtview (because I can't easily put a tex in there)
    private bool alreadyshow (string str, List<string> tempListTitleshow) {
        // Linear scan that gives true if any earlier title equals str exactly, using
        // case-sensitive ordinal comparison.
        bool showthere = false;
        for (i2 = 0; i2 < tempListTitleshow.Count; i2++) {
            if (str == tempListTitleshow[i2]) {
                showthere = true;
            }
        }
        Debug.Log(str + " --> " + showthere);
        return showthere;
    }

    private IEnumerator waitandscrollreplace () {
        yield return new WaitForSeconds(0.1f);
        Vector2 v2pos = scrolllistrecipe.anchoredPosition;
        v2pos.y = 0f;
        scrolllistrecipe.anchoredPosition = v2pos;
    }

    //show detail of the recipe --------------------------------
    public void clickshowreset (int val) {
        // val indexes listrecipes directly; the panel is filled at once with the sprite from
        // Resources, and loadfullimage may replace that sprite later.
        Debug.Log("Show recipe : " + val);
        objshowrecipe.SetActive(true);
        recipeid = val;
        listexo.recipe currentrecipe = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[val];
        tmptitlerecipe.text = currentrecipe.title;
        tmpdescrrecipe.text = currentrecipe.description;
        tmpminute.text = currentrecipe.time.ToString() + " <#000000>min</color>";
        tmpperson.text = currentrecipe.people.ToString();
        imgrecipe.sprite = Resources.Load<Sprite>("listrecipes/" + currentrecipe.image);
        LocalizedString strloc = "nutrition/ingredients";
        // Ingredient text marks line breaks with the two characters "}n", which become real
        // newlines here; the heading is the translated term.
        tmpingredient.text = "<b>" + (string)strloc + " : </b>\n\n" + currentrecipe.ingredient.Replace("}n", "\n");

        tmpcal.text = currentrecipe.calorie;
        // The toggle shows whether a save key exists for this title; keys are per title, so
        // recipes that share a title share their saved state.
        if (PlayerPrefs.HasKey("101fitnessnutrisaverecipe" + currentrecipe.title))
        {
            togsaved.isOn = true;
        }
        else {
            togsaved.isOn = false;
        }
        strloc = "nutrition/steps";
        // Steps are split by "$", and each one becomes a blank-line break between steps.
        tmpstep.text = "<b>" + (string)strloc + " :</b>\n\n" + currentrecipe.steps.Replace("$", "\n\n") + "\n";
        StartCoroutine(loadfullimage(currentrecipe.image));
    }

    /// <summary>
    /// Ensures a cached PNG exists for urlimg, downloading it on a miss, then loads it into
    /// imgrecipe; the path is persistentDataPath + "/img" + name, the same form saveimg writes.
    /// </summary>
    private IEnumerator loadfullimage(string urlimg)
    {
        yield return new WaitForSeconds(0.1f);
        Vector2 v2pos = scrollshowrecipe.anchoredPosition;
        v2pos.y = 0f;
        scrollshowrecipe.anchoredPosition = v2pos;
        if (!File.Exists(Application.persistentDataPath + "/img" + urlimg))
        {
            Debug.Log("image " + urlimg + " does not exist...downloading");
            WWW www = new WWW("https://cdn.example/101fitnessrecipes/" + urlimg + ".png");
            yield return www;
            // On a network error or an empty texture nothing is saved, so the check below ends the
            // coroutine and the Resources sprite stays.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Error load image");
            }
            else if (www.texture.width <= 0 || www.texture.height <= 0)
            {
                Debug.Log("Error load image size");
            }
            else
            {
                saveimg(www.texture, urlimg);
            }
        }
        else
        {
            Debug.Log("Image " + urlimg + " exist");
        }
        // Stops if no cached file exists or if another recipe was opened during the download, so a
        // late image never replaces the newer recipe's picture.
        if (!File.Exists(Application.persistentDataPath + "/img" + urlimg) || GameObject.Find("listsport").GetComponent<listexo>().listrecipes[recipeid].image != urlimg)
        {
            yield break;
        }
        byte[] bytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/img" + urlimg);
        // A 1x1 texture is a starting size only; LoadImage resizes it to the file's dimensions.
        Texture2D textureload = new Texture2D(1, 1);
        textureload.LoadImage(bytes);
        // Uses the whole texture with its pivot at the bottom-left corner.
        imgrecipe.sprite = Sprite.Create(textureload, new Rect(0, 0, textureload.width, textureload.height), Vector2.zero);
    }

    private void saveimg(Texture2D texture, string filename)
    {
        Debug.Log("SAVE : " + filename);
        // Re-encodes the downloaded texture as PNG and overwrites any file already at that path.
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/img" + filename, texture.EncodeToPNG());
    }

    //with the toggle button (ison = saved = true)
    public void clicksave (bool ison) {
        // Saved state is keyed by title, not by index.
        string strval = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[recipeid].title;
        if (ison)
        {
            PlayerPrefs.SetInt("101fitnessnutrisaverecipe" + strval, 1);
        }
        else
        {
            PlayerPrefs.DeleteKey("101fitnessnutrisaverecipe" + strval);
        }
        // Flags the list to be rebuilt when the panel closes.
        ischangesave = true;
        if (ison)
        {
            // Only saving, not unsaving, sends an event through menumanager.
            GameObject.Find("menumanager").GetComponent<menumanager>().sendeventactivecampaign("101recette");
        }
    }

    //with the "I've done" button
    public void clickdonerecipe () {
        string strval = GameObject.Find("listsport").GetComponent<listexo>().listrecipes[recipeid].title;
        // Marking a recipe done sets the same key as saving, then closes through clickcloserecipe,
        // which rebuilds the list because the flag is set.
        PlayerPrefs.SetInt("101fitnessnutrisaverecipe" + strval, 1);
        ischangesave = true;
        clickcloserecipe();
    }

    public void clickcloserecipe () {
        // Rebuilds only when the saved state changed, then clears the flag for the next recipe.
        if (ischangesave)
        {
            clickshowcat(showcat);
        }
        ischangesave = false;
    }

    private void resetprevious () {
        // Destroy takes effect at the end of the frame, so old entries still exist while the new
        // ones are added.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("listrecipetitle");
        foreach (GameObject obj in objs)
        {
            Destroy(obj);
        }
    }


    //---------------------------------------------------------------  PROGRAM ----------------------------------

    //call by a button
    public void clickprogram()
    {
        // The key only has to exist, whatever its value, to open the program panel; otherwise
        // menumanager's showgopro runs.
        if (PlayerPrefs.HasKey("101profitness"))
        {
            objprogram.SetActive(true);
        }
        else {
            GameObject.Find("menumanager").GetComponent<menumanager>().showgopro();
        }
    }






}
