/*
 * Lets the user pick a profile picture from the camera or gallery. Both pickers store the returned
 * path in picturepath and call OnImage, which loads the file into a texture, saves it as a PNG and
 * passes the new sprite to the settings and user-info screens.
 */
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

    private string picturepath;

    public void gotakepicturecamera()
    {
        NativeCamera.TakePicture(path => { picturepath = path; OnImage(); });
    }

    public void gotakepicturegallery()
    {
        NativeGallery.GetImageFromGallery(path => { picturepath = path; OnImage(); });
    }

    private void OnImage()
    {
        // A null path means no image came back, so nothing changes.
        if (picturepath == null)
        {
            return;
        }
        // LoadImage replaces the 1x1 size with the image's real dimensions.
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(picturepath));
        saveimg(texture, "pictureprofile");
        Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        imgavatar3.sprite = spr;
        objsettings.GetComponent<managesetting>().newpicture(spr);
        objuserinfo.GetComponent<managechangeuserinfo>().newimage(spr);
    }

    void saveimg(Texture2D texture, string filename)
    {
        
        File.WriteAllBytes(Application.persistentDataPath + "/" + filename, texture.EncodeToPNG());
    }
}
