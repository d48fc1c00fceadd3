using UnityEngine;

/// <summary>
/// Part of the start: the prefabs the specials hold (bombs, mines, strikes, their lightning and
/// shield views), handed to the special objects of the scene.
/// </summary>
public static class Specials
{
    /// <summary>A special's weapon: its script on a trigger, named as its balance settings.</summary>
    static T Item<T>(string name, string weaponName) where T : MonoBehaviour
    {
        return Prefabs.Get("Specials/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.tag = "weapon";
            SphereCollider trigger = go.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<MeshRenderer>();
            T item = go.AddComponent<T>();
            if (item is DamageParent weapon) weapon.weaponName = weaponName;
            Inspector.Fill(go.GetComponent<MeshRenderer>());
            Inspector.Fill(item);
            return go;
        }).GetComponent<T>();
    }

    public static void Configure(Special[] specials)
    {
        foreach (Special special in specials)
        {
            switch (special)
            {
                case SpecialAirStrike s: s.weapon = Item<AirStrikeWeapon>("AirStrike", "airStrikeWeapon"); break;
                case SpecialAtomicBomb s: s.atom = Item<AtomicBombScript>("AtomicBomb", "atomicBomb"); break;
                case SpecialElectroSputnik s: s.item = Item<Impulse>("ElectroSputnik", "impulse"); break;
                case SpecialToxicBomb s: s.weapon = Item<WeaponToxicBomb>("ToxicBomb", "toxicBomb"); break;
                case SpecialMines s: s.mine = Item<MineScript>("Mine", "mine"); break;
                case SpecialElectroWall s: s.specialContiniousItem = Item<ElectrowallLightning>("ElectroWall", null).gameObject; break;
                case SpecialStorm s: s.specialContiniousItem = Item<TeslaStormLightning>("Storm", null).gameObject; break;
                case SpecialShield s: s.shieldProPrefab = Item<ShieldPro>("Shield", null); break;
            }
        }
    }
}
