/*
 * Sets the shader on every material in materialsToSwitch: the unlit shader on devices
 * TextureSelector reports as Bad, and the matcap vertex-lit shader otherwise. Init works through
 * the instance stored by Awake and does its work only once because of the init flag. Setting a
 * Material's shader changes it for every renderer that uses that material.
 */
using UnityEngine;

public class MaterialSwitcher : MonoBehaviour 
{
    public static MaterialSwitcher instance;

	// Use this for initialization
    void Awake()
    {
        instance = this;
	}

    public static bool Isinit
    {
        get
        {
            return instance.init;
        }
    }


    public Material[] materialsToSwitch;

    public Shader shaderUnlit;
    public Shader shaderMatCapVertexTextureLit;


    bool init;
    public static void Init()
    {
        if (!Isinit)
        {
            if ((TextureSelector.CustomDeviceType)TextureSelector.CurrentDeviceType == TextureSelector.CustomDeviceType.Bad)
            {
                for (int i = 0; i < instance.materialsToSwitch.Length; i++)
                    instance.materialsToSwitch[i].shader = instance.shaderUnlit;
            }
            else
            {
                for (int i = 0; i < instance.materialsToSwitch.Length; i++)
                    instance.materialsToSwitch[i].shader = instance.shaderMatCapVertexTextureLit;
            }

            instance.init = true;
        }
    }
}
