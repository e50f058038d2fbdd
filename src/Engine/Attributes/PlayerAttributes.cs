/*
 * Attributes of a player: the map-component attributes plus an array of weapon attributes, which
 * CopyTo copies weapon by weapon after the base copy.
 */
using System;
using System.Linq;

namespace LanneNix
{
    [Serializable]
    public class PlayerAttributes : GameMapComponentAttributes
    {
        public PlayerAttributes()
        {
            WeaponAttributes = new GameAttribute<WeaponAttributes[]>();
            // A new player starts with an empty array rather than null, so CopyTo can count it and
            // copies zero weapons.
            WeaponAttributes.Value = new WeaponAttributes[0];
        }

        public GameAttribute<WeaponAttributes[]> WeaponAttributes { get; set; }

        protected override EngineComponentAttributes ConstructObject()
        {
            return new PlayerAttributes();
        }

        public override void CopyTo(EngineComponentAttributes c)
        {
            base.CopyTo(c);
            PlayerAttributes pa = (PlayerAttributes)c;
            // The target gets a new array of the source's length, with a fresh WeaponAttributes
            // filled in each slot, so the copy shares no weapon objects with the source.
            pa.WeaponAttributes.Value = new WeaponAttributes[this.WeaponAttributes.Value.Count()];
            for (int i = 0; i < pa.WeaponAttributes.Value.Count(); i++)
            {
                pa.WeaponAttributes.Value[i] = new WeaponAttributes();
                this.WeaponAttributes.Value[i].CopyTo(pa.WeaponAttributes.Value[i]);
            }
        }
    }
}
