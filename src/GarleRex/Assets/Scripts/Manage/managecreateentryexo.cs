/*
 * Shows one selectable exercise. setupentry finds the exercise by index in the scene's exercise
 * list and loads its sprite and title. The stored index later opens the matching explanation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0219
#pragma warning disable 0168

public class managecreateentryexo : MonoBehaviour
{
    public Image img;
    public TextMeshProUGUI tmp;
    public Toggle tog;
    public int id;

    public void setupentry(int id2)
    {
        id = id2;
        listexo.exercice exe = GameObject.Find("listsport").GetComponent<listexo>().listexercices[id];
        // The sprite comes from the Resources folder fitnessposition, using the exercise's img
        // field as its name.
        img.sprite = Resources.Load<Sprite>("fitnessposition/" + exe.img);
        tmp.text = exe.title;
    }

    public void clickexplanation()
    {
        GameObject.Find("menumanager").GetComponent<menumanager>().showexplanation(id);
    }
}
