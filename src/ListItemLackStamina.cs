/*
 * Row offering a way to recover stamina, with a title, a description, an optional downloaded
 * picture and one button. SetupOutlook hides the picture and, when a model name is given, requests
 * the image from HTTPRequest2. The picture is shown only once the image arrives; a failure is just
 * logged and leaves it hidden. The two SetDelegate overloads wire the button either to a plain
 * action or to one that receives a ConsumableModel captured at wiring time.
 */
using System;
using UnityEngine;

public class ListItemLackStamina : MonoBehaviour
{
    [SerializeField]
    private exSprite model;
    [SerializeField]
    private TextMesh name;
    [SerializeField]
    private TextMesh desc;
    [SerializeField]
    private EX2D_Button button;

    public void SetupOutlook(string modelName, int modelVersion, string name, string desc)
    {
        // this.name is the TextMesh field; the parameter of the same name holds the text to show.
        this.name.text = name;
        this.desc.text = desc;

        // Hidden before loading, so an image from earlier use does not show while the new one
        // downloads, or if the download fails.
        model.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(modelName))
        {
            _LoadModel(modelName, modelVersion);
        }
    }

    public void SetDelegate(Action onButtonPressed)
    {
        // If the prefab has no button, the delegate is silently ignored.
        if (null != button)
        {
            button.SetOnPressedDelegate((EX2D_Button btn) =>
            {
                if (onButtonPressed != null)
                {
                    onButtonPressed();
                }
            });
        }
    }

    public void SetDelegate(Action<ConsumableModel> onButtonPressed, ConsumableModel consumable)
    {
        if (null != button)
        {
            button.SetOnPressedDelegate((EX2D_Button btn) =>
            {
                if (onButtonPressed != null)
                {
                    // The consumable is captured when SetDelegate is called, so each press passes
                    // that same instance.
                    onButtonPressed(consumable);
                }
            });
        }
    }

    private void _LoadModel(string modelName, int modelVersion)
    {
        HTTPRequest2.I.LoadImage(modelName, modelVersion, (Texture2D image, string image_path) => {
            this._ApplyImage(image);
        }, (WWW www) => {
            Debug.Log("LoadImage() encountered error : " + www.error);
        });
    }

    private void _ApplyImage(Texture2D image)
    {
        if (model == null)
        {
            Debug.LogError("Invalid prefab. model is null.");
            return;
        }
        if(image == null)
        {
            Debug.LogError("Invalid arg. image is null.");
            return;
        }

        model.gameObject.SetActive(true);

        // The material is set up by hand for the downloaded texture: alpha-blended shader, white
        // tint, then the texture itself.
        model.renderer.material.shader = Shader.Find("ex2D/Alpha Blended Custom");
        model.renderer.material.color = Color.white;
        model.renderer.material.mainTexture = image;
		model.color = Color.white;
        model.Commit();

        model.renderer.enabled = true;
    }
}
