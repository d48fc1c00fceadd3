/*
 * Builds and manages the on-screen row for one saved player profile: a name button plus level and
 * score panels, each carrying a 3D text label. The constructor reads that profile's name, level,
 * difficulty and score from PlayerPrefs under keys ending in its index, decrypts them and formats
 * them for display. Select and Deselect swap the button and panel textures between entries 1 and 0
 * of arrays on ProfileMenuTW.instanse. Remove tears down all six elements.
 */
using UnityEngine;
using System.Globalization;

public class ProfileMenuPlayerInfo
{
    public  UIButtonPressAble button;
    GUIPlaneController levelPod;
    GUIPlaneController scorePod;

    public Text3D playerText;
    public Text3D levelText;
    public Text3D scoreText;

    public ProfileMenuPlayerInfo(UIButtonPressAble but, GUIPlaneController level, GUIPlaneController score, int idx)
    {
        button = but;
        levelPod = level;
        scorePod = score;

        playerText = Text3D.CreateText(button.GetCurrentRect, Encryptor.Decrypt(PlayerPrefs.GetString("playerName"+idx.ToString())));
        // int.Parse throws if a decrypted value is not an integer. The shown level folds in
        // difficulty: with LevelsCount of 10, level 3 at difficulty 2 displays 23.
        levelText = Text3D.CreateText(levelPod.GetCurrentRect, (int.Parse(Encryptor.Decrypt(PlayerPrefs.GetString("playerLevel" + idx.ToString()))) + int.Parse(Encryptor.Decrypt(PlayerPrefs.GetString("difficulty" + idx.ToString()))) *StatsLogic.LevelsCount).ToString());
        // Parsing with the invariant culture means the stored score must use a period as decimal
        // separator, whatever the device locale.
        scoreText = Text3D.CreateText(scorePod.GetCurrentRect, "$" + GUIMain.GetFormatValue(float.Parse(Encryptor.Decrypt(PlayerPrefs.GetString("playerScore" + idx.ToString())), CultureInfo.InvariantCulture)));
    }

    public void Rename(string newName)
    {
        // Only the label changes; nothing is written to PlayerPrefs here, and GetName returns this
        // label text.
        playerText.Text = newName;
    }

    public string GetName()
    {
        return playerText.Text;
    }

    public void Remove()
    {
        button.Remove();
        levelPod.Remove();
        scorePod.Remove();
        playerText.Remove();
        levelText.Remove();
        scoreText.Remove();
    }
    public void Deselect()
    {
        button.UnpressedTex2d = ProfileMenuTW.instanse.profileTex[0];
        button.OnRelease(button.Index);
        levelPod.Tex2d = ProfileMenuTW.instanse.levelPodTex[0];
        scorePod.Tex2d = ProfileMenuTW.instanse.scorePodTex[0];
        // Each panel takes the pixel size of its texture times the screen scale; the score panel's
        // width is also multiplied by scoreWidthScale.
        levelPod.Width = ProfileMenuTW.instanse.levelPodTex[0].width * TextureSelector.ScaleTextureSize.x;
        levelPod.Height = ProfileMenuTW.instanse.levelPodTex[0].height * TextureSelector.ScaleTextureSize.y;
        scorePod.Width = ProfileMenuTW.instanse.scorePodTex[0].width * ProfileMenuTW.instanse.scoreWidthScale * TextureSelector.ScaleTextureSize.x;
        scorePod.Height = ProfileMenuTW.instanse.scorePodTex[0].height * TextureSelector.ScaleTextureSize.y;

    }
    public void Select()
    {
        button.UnpressedTex2d = ProfileMenuTW.instanse.profileTex[1];
        button.OnRelease(button.Index);
        levelPod.Tex2d = ProfileMenuTW.instanse.levelPodTex[1];
        scorePod.Tex2d = ProfileMenuTW.instanse.scorePodTex[1];
        levelPod.Width = ProfileMenuTW.instanse.levelPodTex[1].width * TextureSelector.ScaleTextureSize.x;
        levelPod.Height = ProfileMenuTW.instanse.levelPodTex[1].height * TextureSelector.ScaleTextureSize.y;
        scorePod.Width = ProfileMenuTW.instanse.scorePodTex[1].width * ProfileMenuTW.instanse.scoreWidthScale * TextureSelector.ScaleTextureSize.x;
        scorePod.Height = ProfileMenuTW.instanse.scorePodTex[1].height * TextureSelector.ScaleTextureSize.y;
    }

    public void Draw(GUIStyle style)
    {
    }
}
