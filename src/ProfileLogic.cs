using System.Text;
using UnityEngine;

/// <summary>
/// класс обработки событий, которые сводятся к взаимодействию с пользователями и их профилями
/// от создания нового профиля до покупки и загрузки уже существующего пользователя
/// </summary>
public class ProfileLogic : MonoBehaviour
{
    public static ProfileLogic instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// функция создания нового уникального для даного человек профиля
    /// </summary>
    /// <param name="prName">номер профиля. Если игра устанавливается заново, то текущий сэйв был уничтожен + удаление всех каркасов профилей,
    /// поэтому глобально. т..е. забыв свой тектущий сэйв, мы забыли и о том сколько у нас всего было профилей.
    /// Поэтому собираая информацию с нашего сервера о профилпх под данным именем пользователей, мы получаем информацию о их существоании
    /// при этом ктолько получили кол-во капусяек в ящичке (он будет заполнятся по мере надобности и создания профилей, если у данного чела
    /// их больше чем есть) так и номера капсул для отыскания нуцжной информации. Отыскав нужную инфу, мы понимаемм,
    /// сколько нам оставить профилей + номер это одиндва три при ыывоузе мметода прибавлять один ибо нномера профилей начинаются с нуля, а не с единицы</param>
    public static void NewProfile(string prName)
    {
        Profile pr = Profile.instance;
        // Count is increased first and Num is set to the new last index, because profile numbers
        // start at zero. For example, going from 2 profiles to 3 makes Num equal 2.
        Prefs.Count++;
        Prefs.Num = Prefs.Count - 1;
        // The name has to be written after Num is set, so that it is stored under the new profile.
        Prefs.SetString("playerName", prName);

        // Defaults are written starting from index 3, so the first three entries in defPrefs are
        // never copied into a new profile.
        for (int i = 3; i < pr.defPrefs.Length; i++)
        {
            Prefs.SetString(pr.defPrefs[i].key, pr.defPrefs[i].val);
            Debug.Log(pr.defPrefs[i].key + " = " + Prefs.GetString(pr.defPrefs[i].key) + "||||  = " + PlayerPrefs.GetString(pr.defPrefs[i].key));
        }
    }

    /// <summary>
    /// функция загрузки ранее созданного профиля
    /// </summary>
    public static void SelectProfile()
    {
        // Existing tasks are cleared before the other parts load their state, so nothing from the
        // previous profile carries over.
        StarMain.instance.ClearTasks();
        UpgradeLogic.instance.ResearchesLoadAll();        
        OptionsMenuTW.ProfileLoad();
        Level.instance.ProfileLoad();
        SpecialsLogic.instance.ResetAll();

        // The skin is applied last, after all the profile data above has been loaded.
        SkinMenu.SetCurrentSkin();
    }
}
