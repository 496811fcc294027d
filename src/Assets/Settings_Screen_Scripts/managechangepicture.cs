using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class managechangepicture : MonoBehaviour {

    public GameObject objsettings;

    public GameObject objuserinfo;

    public Image imgavatar3;


    void Start()
    {
        imgavatar3.sprite = objsettings.GetComponent<managesetting>().imgavatar.sprite;
    }

    public void gotakepicturecamera()
    {
    }

    public void gotakepicturegallery()
    {
    }

    private void OnImage()
    {
    }

    void saveimg(Texture2D texture, string filename)
    {
        
        File.WriteAllBytes(Application.persistentDataPath + "/" + filename, texture.EncodeToPNG());
    }
}
