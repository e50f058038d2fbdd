/*
 * Holds a barracks' settings (trainee attributes, optional player attributes, weapon, trainee cap
 * and launcher) and deep-copies them into another instance through CopyTo.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LanneNix
{
    [Serializable]
    public class BarracksAttributes : GameMapComponentAttributes
    {
        public BarracksAttributes() : base()
        {
            // Every reference member except PlayerAttributes is allocated here because CopyTo
            // writes into the target's existing objects instead of replacing them.
            TraineeAttributes = new GruntAttributes();
            WeaponAttributes = new GameAttribute<WeaponAttributes>();
            WeaponAttributes.Value = new WeaponAttributes();
            MaxTraineeCount = 0;
            TraineeLauncher = new LauncherAttributes();
        }
        
        public GruntAttributes TraineeAttributes { get; set; }
        /// <summary>
        /// May be null; CopyTo mirrors this by nulling the target's value or giving it a fresh
        /// copy.
        /// </summary>
        public PlayerAttributes PlayerAttributes { get; set; }
        public GameAttribute<WeaponAttributes> WeaponAttributes { get; set; }
        public int MaxTraineeCount { get; set; }
        public LauncherAttributes TraineeLauncher { get; set; }
        
        protected override EngineComponentAttributes ConstructObject()
        {
            return new BarracksAttributes();
        }

        public override void CopyTo(EngineComponentAttributes ec)
        {
            base.CopyTo(ec);
            // Throws InvalidCastException if ec is not a BarracksAttributes.
            BarracksAttributes objA = (BarracksAttributes)ec;
            this.TraineeAttributes.CopyTo(objA.TraineeAttributes);

            if (this.PlayerAttributes != null)
            {
                objA.PlayerAttributes = new PlayerAttributes();
                this.PlayerAttributes.CopyTo(objA.PlayerAttributes);
            }
            else
            {
                objA.PlayerAttributes = null;
            }

            // Copies into the target's existing WeaponAttributes.Value, so that object must
            // already exist.
            this.WeaponAttributes.Value.CopyTo(objA.WeaponAttributes.Value);
            objA.MaxTraineeCount = this.MaxTraineeCount;
            this.TraineeLauncher.CopyTo(objA.TraineeLauncher);
        }
    }
}
