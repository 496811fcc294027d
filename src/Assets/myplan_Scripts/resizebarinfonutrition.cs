/*
 * Matches this bar's width to the content rect at a fixed height of 150. The content's width is
 * read after a 0.01-second wait instead of directly in Start.
 */
using UnityEngine;
using System.Collections;

public class resizebarinfonutrition : MonoBehaviour {

    public RectTransform rectcontent;

    private void Start()
    {
        StartCoroutine(waitandscale());
    }

    IEnumerator waitandscale()
    {
        yield return new WaitForSeconds(0.01f);
        float fwidth = rectcontent.rect.width;
        GetComponent<RectTransform>().sizeDelta = new Vector2(fwidth, 150);
    }
}
