/*
 * Base for a purchasable special ability with a limited number of uses and a cooldown. Reset reads
 * the upgrade level from Prefs, loads the settings and makes the special ready at once. Repeat
 * adds the frame's deltaTime to time until it reaches coolDown, then marks the special active.
 * UseSpecial spends a use and restarts the timer, and CancelSpecial gives one use back. percentage
 * follows time / coolDown, and Left and TimeLeft give the remaining share and the remaining
 * seconds.
 */
using UnityEngine;

public class Special : IconScript,ILocalized,setSettingsInterFace
{
    public string specialName;
    public string viewName;
    public float coolDown;
    public float coolDownMinus;
    public int countOfUseSpecial;
    public int levelSpecial;
    public bool bought = false;
    public bool activeSpecial;
    public float time;
    public float percentage;
    public AudioClip[] audioClips;
    protected AudioSourceTW audioSource;
    protected bool allowToRepeat;

    public float Left
    {
        get { return 1 - percentage; }
    }
    public float TimeLeft
    {
        get { return coolDown - time; }
    }

    protected bool isLocalized = false;
    protected Localization.Languages curLanguage = Localization.Languages.None;

    public float scoreNullCooldown = 10f;
    public float teslarNullCooldown = 1f;

    public string SettingsName
    {
        get { return specialName; }
    }

    public virtual void setSettings(string name)
    {
        coolDown = XMLTest.GetFloat(name, "CoolDown");
        coolDownMinus = XMLTest.GetFloat(name, "CoolDownMinus");
        // Each level above 1 shortens the cooldown; for example, CoolDown 30, CoolDownMinus 2 and
        // level 3 give 30 - 2 * 2 = 26 seconds.
        coolDown -= (levelSpecial - 1) * coolDownMinus;
        countOfUseSpecial = XMLTest.GetInt(name, "CountOfUse");
        teslarNullCooldown = XMLTest.GetFloat(name, "TeslarNullCoolDown");
        scoreNullCooldown = XMLTest.GetFloat(name, "ScoreNullCoolDown");
    }

    public virtual void CheckConsumable()
    {

    }

    public virtual void DoLocalize()
    {
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            viewName = Localization.GetString("Upgrades", "upgrade" + specialName + "Name");
            curLanguage = Localization.GetLanguage;

            isLocalized = true;
        }
    }

    public bool IsLocalized
    {
        get { return isLocalized; }
    }

    public Localization.Languages CurrentLanguage
    {
        get { return curLanguage; }
    }

    public virtual void Clear()
    {

    }

    public virtual void Repeat()
    {
        // Nothing advances until Reset has set allowToRepeat, nor once the special is no longer
        // bought or has no uses left.
        if (allowToRepeat && bought && countOfUseSpecial > 0)
            if (time < coolDown)
            {
                // percentage is taken before time advances, so it trails time by one frame. The
                // ready notification fires on the frame time first reaches coolDown, and only when
                // SpecialsLogic.IsSpecialInHots returns a negative value. activeSpecial becomes
                // true on the next call.
                percentage = time / coolDown;
                time += Time.deltaTime;

                if (time >= coolDown && SpecialsLogic.IsSpecialInHots(this) < 0)
                {
                    MessagePlaneMain.AddNotification(viewName + " " + Localization.GetCommonString("ready"), icon);
                }
            }
            else
            {
                activeSpecial = true;
                percentage = 1f;
            }
    }

    public virtual void UseSpecial()
    {
        activeSpecial = false;
        TimeReset();
        countOfUseSpecial--;

        // Spending the last use clears bought, which also stops Repeat.
        if (countOfUseSpecial <= 0)
            bought = false;


        TeslaScript.instance.UsedSpecials++;

        StarMain.SendTaskEvent(StarMain.StarTasks.NoSpecials, -1);
    }

    protected virtual void TimeReset()
    {
        time = 0f;
        percentage = 0f;
    }

    public bool Check()
    {
        if (Prefs.GetInt("upgrade" + specialName) > 0)
            return true;
        else
            return false;
    }

    public virtual void Reset()
    {
        // A stored level of 0 or less means the special is not bought. Settings are still loaded
        // and the timer starts full, so a bought special can be used right away.
        levelSpecial = Prefs.GetInt("upgrade" + specialName);

        if (levelSpecial > 0)
        {
            bought = true;
        }
        else
            bought = false;

        setSettings("special" + SettingsName);
        time = coolDown;
        activeSpecial = bought;
        percentage = 1;
        allowToRepeat = true;
    }
    public virtual void CancelSpecial()
    {
        activeSpecial = true;
        time = coolDown;
        percentage = 1;
        // This gives back the use taken by UseSpecial and the count on TeslaScript, and leaves the
        // special ready with a full timer.
        countOfUseSpecial++;

        if (countOfUseSpecial > 0)
            bought = true;
        
        
        TeslaScript.instance.UsedSpecials--;
    }

    public void NullCoolDown()
    {
        // Only a special that is cooling down is affected. The notification is skipped when
        // IsSpecialInHots returns zero or more.
        if (!activeSpecial)
        {
            if (SpecialsLogic.IsSpecialInHots(this) < 0)
            {
                MessagePlaneMain.AddNotification(viewName + " " + Localization.GetCommonString("ready"), icon);
            }

            time = coolDown;
            activeSpecial = true;
            percentage = 1;
        }
    }
}
