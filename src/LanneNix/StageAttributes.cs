/*
 * Holds every tunable setting for one stage of a two-team game, builds those settings from loaded
 * content, and rescales them as play moves on. The constructor creates empty nested attribute
 * objects. Initialize fills them: background, four fences, one barrier template and one rifle
 * barracks per team, with the player attached to one team's barracks. UpdateForNextStage randomly
 * strengthens the team without the player and raises trainee caps for both teams.
 * UpdateForNextLevel rebuilds the player's team from fresh templates scaled by PlayerLevel, and
 * adds barracks and player weapons when StageLevel is 4 or 8. UpdateTextures reloads the textures
 * that XML serialization leaves out.
 */
using System.Linq;

namespace LanneNix
{
        /// <summary>
        /// Marked serializable so the whole stage state, with its nested attribute objects, can be
        /// saved and restored. Textures are excluded through XmlIgnore, so a restored instance
        /// needs UpdateTextures before it is drawn.
        /// </summary>
        [System.Serializable]
        public class StageAttributes
        {
            /// <summary>
            /// Opaque team colours given as red, green, blue and alpha bytes. These are static, so
            /// every instance shares them and XmlSerializer does not write them with an instance.
            /// </summary>
            public static Microsoft.Xna.Framework.Color TeamAColor = new Microsoft.Xna.Framework.Color(255, 0, 50, 255);
            public static Microsoft.Xna.Framework.Color TeamBColor = new Microsoft.Xna.Framework.Color(50, 0, 255, 255);
            /// <summary>
            /// Alpha of 25 out of 255 makes explosions mostly transparent. All six explosion
            /// factories below read this field when they run; Color is a struct, so changing it
            /// later affects only explosions created after the change.
            /// </summary>
            public static Microsoft.Xna.Framework.Color ExplosionColor = new Microsoft.Xna.Framework.Color(255, 255, 255, 25);

            /// <summary>
            /// XmlSerializer skips the six player weapon textures, so an instance read back from
            /// XML has them null until Initialize or UpdateTextures loads them again.
            /// InitializeNewStageAttributes and UpdateForNextLevel copy these onto the player's
            /// weapons, so they must be loaded before either runs.
            /// </summary>
            [System.Xml.Serialization.XmlIgnore]
            public Microsoft.Xna.Framework.Graphics.Texture2D PlayerA1Texture { get; set; }

            [System.Xml.Serialization.XmlIgnore]
            public Microsoft.Xna.Framework.Graphics.Texture2D PlayerA2Texture { get; set; }

            [System.Xml.Serialization.XmlIgnore]
            public Microsoft.Xna.Framework.Graphics.Texture2D PlayerA3Texture { get; set; }

            [System.Xml.Serialization.XmlIgnore]
            public Microsoft.Xna.Framework.Graphics.Texture2D PlayerB1Texture { get; set; }

            [System.Xml.Serialization.XmlIgnore]
            public Microsoft.Xna.Framework.Graphics.Texture2D PlayerB2Texture { get; set; }

            [System.Xml.Serialization.XmlIgnore]
            public Microsoft.Xna.Framework.Graphics.Texture2D PlayerB3Texture { get; set; }

            /// <summary>
            /// Allocates every nested attribute object up front so CopyTo, which writes into the
            /// target's existing sub-objects, and the initialization methods, which fill those
            /// objects in place, never meet a null. No content is loaded here; Initialize must run
            /// before the stage is usable.
            /// </summary>
            public StageAttributes()
            {
                TopFenceAttributes = new BarriorAttributes();
                BottomFenceAttributes = new BarriorAttributes();
                LeftFenceAttributes = new BarriorAttributes();
                RightFenceAttributes = new BarriorAttributes();
                BackgroundAttributes = new BackgroundAttributes();
                TeamAAttributes = new TeamAttributes();
                TeamBAttributes = new TeamAttributes();
                BarriorAttributes = new BarriorAttributes();
                // Stays 0 until InitializeNewStageAttributes sets it to 7.
                BarriorCount = 0;
                Complete = new GameAttribute<bool>();
                // Starting cap of 50; UpdateAttributes and UpdateForNextLevel each add 2 whenever
                // they run while StageLevel is 4 or 8.
                MaxTrainees = 50;
                PlayerLevel = new PlayerLevel();
            }

            /// <summary>
            /// Public entry point that builds a brand-new stage from content. The ContentManager
            /// must be able to load every asset name used by the factories below, and playerOnTeamA
            /// picks which team's first barracks receives the player.
            /// </summary>
            public void Initialize(Microsoft.Xna.Framework.Content.ContentManager content, bool playerOnTeamA)
            {
                InitializeNewStageAttributes(content, playerOnTeamA);
            }

            /// <summary>
            /// UpdateForNextStage adds 1 to it; UpdateForNextLevel sets it to 0 and then calls
            /// UpdateForNextStage, so right after a level change it reads 1.
            /// </summary>
            public int StageNumber { get; set; }

            /// <summary>
            /// This class only reads StageLevel: it builds the background and barrier asset names
            /// from it, for example 3 gives "Background3" and "Barrior3", and the values 4 and 8
            /// trigger the extra barracks and player weapons.
            /// </summary>
            public int StageLevel { get; set; }

            public BarriorAttributes TopFenceAttributes { get; set; }

            public BarriorAttributes BottomFenceAttributes { get; set; }

            public BarriorAttributes LeftFenceAttributes { get; set; }

            public BarriorAttributes RightFenceAttributes { get; set; }

            public BackgroundAttributes BackgroundAttributes { get; set; }

            public TeamAttributes TeamAAttributes { get; set; }

            public TeamAttributes TeamBAttributes { get; set; }

            /// <summary>
            /// A single template shared by all barriers; BarriorCount says how many are placed, and
            /// CreateBarriorAttributes configures this object in place.
            /// </summary>
            public BarriorAttributes BarriorAttributes { get; set; }

            public int BarriorCount { get; set; }

            /// <summary>
            /// Wrapped in GameAttribute, and CopyTo copies only its Value, so each instance keeps
            /// its own wrapper object.
            /// </summary>
            public GameAttribute<bool> Complete { get; set; }

            public int MaxTrainees { get; set; }

            /// <summary>
            /// Its Resistance, Speed, Enticer, Persuader and ParadigmShifter values are multipliers
            /// in UpdateForNextLevel; a value of 0 leaves the matching stat at its template value.
            /// </summary>
            public PlayerLevel PlayerLevel { get; set; }

            /// <summary>
            /// Set by InitializeNewStageAttributes to the team whose barracks received the player.
            /// </summary>
            public TeamId PlayerTeam { get; set; }

            /// <summary>
            /// Copies this stage into c, which must already have its nested objects, as the
            /// constructor provides. Fences, teams, barrier and background go through their own
            /// CopyTo into c's existing objects; numbers are assigned; PlayerLevel is assigned
            /// directly rather than copied member by member. Texture2D is a class, so c ends up
            /// referring to the same texture objects, not to reloaded ones.
            /// </summary>
            public virtual void CopyTo(StageAttributes c)
            {
                TopFenceAttributes.CopyTo(c.TopFenceAttributes);
                BottomFenceAttributes.CopyTo(c.BottomFenceAttributes);
                LeftFenceAttributes.CopyTo(c.LeftFenceAttributes);
                RightFenceAttributes.CopyTo(c.RightFenceAttributes);
                TeamAAttributes.CopyTo(c.TeamAAttributes);
                TeamBAttributes.CopyTo(c.TeamBAttributes);
                BarriorAttributes.CopyTo(c.BarriorAttributes);
                BackgroundAttributes.CopyTo(c.BackgroundAttributes);
                c.BarriorCount = BarriorCount;
                c.StageNumber = StageNumber;
                c.StageLevel = StageLevel;
                c.MaxTrainees = MaxTrainees;
                c.PlayerLevel = PlayerLevel;
                // Writes the flag into c's own wrapper instead of replacing c.Complete, so
                // anything already holding c.Complete sees the change.
                c.Complete.Value = Complete.Value;
                c.PlayerTeam = PlayerTeam;
                c.PlayerA1Texture = PlayerA1Texture;
                c.PlayerA2Texture = PlayerA2Texture;
                c.PlayerA3Texture = PlayerA3Texture;
                c.PlayerB1Texture = PlayerB1Texture;
                c.PlayerB2Texture = PlayerB2Texture;
                c.PlayerB3Texture = PlayerB3Texture;
            }

            /// <summary>
            /// Reloads all textures by fixed asset names, for use after deserialization. It writes
            /// slot 0 of Textures arrays that already exist, so each nested object, including every
            /// weapon, projectile and explosion reached below, must hold a Textures array of at
            /// least one element. The background and barrier names depend on StageLevel.
            /// </summary>
            public void UpdateTextures(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                PlayerA1Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA1");
                PlayerA2Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA2");
                PlayerA3Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA3");
                PlayerB1Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB1");
                PlayerB2Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB2");
                PlayerB3Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB3");

                // All four fences use the same "TopBottomTexture1" asset, matching what
                // CreateTopBottom and CreateLeftRight load at initialization.
                TopFenceAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("TopBottomTexture" + 1.ToString());
                BottomFenceAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("TopBottomTexture" + 1.ToString());
                LeftFenceAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("TopBottomTexture" + 1.ToString());
                RightFenceAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("TopBottomTexture" + 1.ToString());
                // The background follows the current StageLevel, while CreateBackgroundTiles
                // always starts from "Background1"; an asset must exist for every level value
                // reached.
                BackgroundAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Background" + StageLevel.ToString());

                // Barracks are identified by position: index 0 takes the tier 1 assets, 1 the tier
                // 2 and 2 the tier 3 assets, the same order UpdateForNextLevel uses when it adds
                // barracks. A barracks at index 3 or above gets no textures from this loop.
                for (int i = 0; i < TeamAAttributes.BarracksAttributes.Value.Count(); i++)
                {
                    BarracksAttributes barracksAttributes = TeamAAttributes.BarracksAttributes.Value[i];

                    if (i == 0)
                    {
                        // Uses the textures CreateTeamARifleBarracks loads, so a restored stage
                        // looks like a freshly built one.
                        barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksA1");

                        // Only one barracks carries the player. The number of player weapon slots
                        // written grows with the index: one at index 0, two at index 1, three at
                        // index 2, matching how UpdateForNextLevel adds a weapon each time it
                        // moves the player to a newer barracks. A player with fewer weapons than
                        // that would make these lines index past the array.
                        if (barracksAttributes.PlayerAttributes != null)
                        {
                            barracksAttributes.PlayerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA1");
                            // Player weapons take the "PlayerA" textures, not the "WeaponA" ones
                            // that grunts use, the same choice InitializeNewStageAttributes and
                            // UpdateForNextLevel make through PlayerA1Texture to PlayerA3Texture.
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                        }

                        // Launcher, trainee and the trainee's weapon chain receive their tier's
                        // textures; the explosion texture is "ExplosionA" for every tier.
                        barracksAttributes.TraineeLauncher.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA1");
                        barracksAttributes.TraineeAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA1");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA1");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA1");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                    }
                    else if (i == 1)
                    {
                        // Tier 2 barracks: a player here has two weapons, the first keeping its
                        // tier 1 assets and the second taking the tier 2 ones.
                        barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksA2");

                        if (barracksAttributes.PlayerAttributes != null)
                        {
                            barracksAttributes.PlayerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                        }

                        barracksAttributes.TraineeLauncher.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA2");
                        barracksAttributes.TraineeAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA2");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA2");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA2");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                    }
                    else if (i == 2)
                    {
                        // Tier 3 barracks: a player here has three weapons, each keeping the
                        // assets of the tier it was added at.
                        barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksA3");

                        if (barracksAttributes.PlayerAttributes != null)
                        {
                            barracksAttributes.PlayerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA3");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[2].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA3");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[2].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA3");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[2].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                        }

                        barracksAttributes.TraineeLauncher.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA3");
                        barracksAttributes.TraineeAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA3");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA3");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA3");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                    }
                }

                // Mirrors the team A loop with "B" asset names; the index-to-tier mapping and the
                // weapon counts for a player are the same.
                for (int i = 0; i < TeamBAttributes.BarracksAttributes.Value.Count(); i++)
                {
                    BarracksAttributes barracksAttributes = TeamBAttributes.BarracksAttributes.Value[i];

                    if (i == 0)
                    {
                        barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksB1");

                        // The player attaches here instead when InitializeNewStageAttributes ran
                        // with playerOnTeamA false.
                        if (barracksAttributes.PlayerAttributes != null)
                        {
                            barracksAttributes.PlayerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                        }

                        barracksAttributes.TraineeLauncher.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB1");
                        barracksAttributes.TraineeAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB1");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB1");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB1");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                    }
                    else if (i == 1)
                    {
                        barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksB2");

                        if (barracksAttributes.PlayerAttributes != null)
                        {
                            barracksAttributes.PlayerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                        }

                        barracksAttributes.TraineeLauncher.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB2");
                        barracksAttributes.TraineeAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB2");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB2");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB2");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                    }
                    else if (i == 2)
                    {
                        barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksB3");

                        if (barracksAttributes.PlayerAttributes != null)
                        {
                            barracksAttributes.PlayerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB3");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB1");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB2");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[1].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[2].Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB3");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[2].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB3");
                            barracksAttributes.PlayerAttributes.WeaponAttributes.Value[2].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                        }

                        barracksAttributes.TraineeLauncher.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB3");
                        barracksAttributes.TraineeAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB3");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB3");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB3");
                        barracksAttributes.TraineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                    }
                }

                // Barrier texture follows StageLevel, as in UpdateForNextLevel, while
                // CreateBarriorAttributes starts from "Barrior1".
                BarriorAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Barrior" + StageLevel.ToString());
            }

            /// <summary>
            /// Replaces the background's texture array with a new one-element array and loads
            /// "Background1" whatever the StageLevel. The texture is loaded before Size is set
            /// because Size takes its width and height from that texture.
            /// </summary>
            private void CreateBackgroundTiles(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                BackgroundAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                BackgroundAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Background" + 1.ToString());
                BackgroundAttributes.Size = new Microsoft.Xna.Framework.Vector2(BackgroundAttributes.Textures[0].Width, BackgroundAttributes.Textures[0].Height);
                BackgroundAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                BackgroundAttributes.Color = Microsoft.Xna.Framework.Color.White;
            }

            private void CreateTopBottom(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                TopFenceAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                TopFenceAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("TopBottomTexture" + 1.ToString());
                // Top and bottom fences span the full game width; their height is the viewport's Y
                // value plus 32, so with a Y of 0 each is 32 units tall.
                TopFenceAttributes.Size = new Microsoft.Xna.Framework.Vector2(GameEnvironment.GameScreenSize.X, ScreenManager.Instance.Viewport.Y + 32);
                TopFenceAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                // Fences weigh 1,000,000, a hundred times the 10,000 of grunts, the player and
                // barriers.
                TopFenceAttributes.Weight = 1000000;
                BottomFenceAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                BottomFenceAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("TopBottomTexture" + 1.ToString());
                BottomFenceAttributes.Size = new Microsoft.Xna.Framework.Vector2(GameEnvironment.GameScreenSize.X, ScreenManager.Instance.Viewport.Y + 32);
                BottomFenceAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                BottomFenceAttributes.Weight = 1000000;
            }

            private void CreateLeftRight(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                LeftFenceAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                LeftFenceAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("TopBottomTexture" + 1.ToString());
                LeftFenceAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                // Side fences fill the height left between the top and bottom fences, so
                // CreateTopBottom must run first; with a game screen height of 720 and a bottom
                // fence 32 tall, each side fence is 720 - 64 = 656 tall. Width is the viewport's X
                // value plus 32.
                LeftFenceAttributes.Size = new Microsoft.Xna.Framework.Vector2(ScreenManager.Instance.Viewport.X + 32, GameEnvironment.GameScreenSize.Y - 2*BottomFenceAttributes.Size.Y);
                LeftFenceAttributes.Weight = 1000000;
                RightFenceAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                RightFenceAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("TopBottomTexture" + 1.ToString());
                RightFenceAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                RightFenceAttributes.Size = new Microsoft.Xna.Framework.Vector2(ScreenManager.Instance.Viewport.X + 32, GameEnvironment.GameScreenSize.Y - 2*BottomFenceAttributes.Size.Y);
                RightFenceAttributes.Weight = 1000000;
            }

            /// <summary>
            /// Rifle explosion: smallest tier. All six explosion factories share MinScale 0.025 and
            /// ExplosionColor; the tiers differ in MaxScale, Damage and TransitionTime, and the A
            /// and B versions differ only in texture. Each call creates a new object, so later
            /// in-place scaling of one explosion never reaches another.
            /// </summary>
            private ExplosionAttributes CreateTeamARifleExplosion(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ExplosionAttributes explosionAttributes = new ExplosionAttributes();
                explosionAttributes.MaxScale = 0.3f;
                explosionAttributes.MinScale = 0.025f;
                explosionAttributes.Damage = 1.0f;
                explosionAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                explosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                // Size is taken from the texture just loaded, so the load must come first.
                explosionAttributes.Size = new Microsoft.Xna.Framework.Vector2(explosionAttributes.Textures[0].Width, explosionAttributes.Textures[0].Height);
                // TransitionTime rises by tier: 900 here, 1800 for rockets, 3800 for grenades.
                explosionAttributes.TransitionTime = 900;
                explosionAttributes.Color = ExplosionColor;
                return explosionAttributes;
            }

            private ExplosionAttributes CreateTeamARocketExplosion(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ExplosionAttributes explosionAttributes = new ExplosionAttributes();
                // Rocket explosion: MaxScale 0.7 against the rifle's 0.3, with the highest Damage
                // of the three tiers at 2.0.
                explosionAttributes.MaxScale = 0.7f;
                explosionAttributes.MinScale = 0.025f;
                explosionAttributes.Damage = 2.0f;
                explosionAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                explosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                explosionAttributes.Size = new Microsoft.Xna.Framework.Vector2(explosionAttributes.Textures[0].Width, explosionAttributes.Textures[0].Height);
                explosionAttributes.TransitionTime = 1800;
                explosionAttributes.Color = ExplosionColor;
                return explosionAttributes;
            }

            private ExplosionAttributes CreateTeamAGrenadeExplosion(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ExplosionAttributes explosionAttributes = new ExplosionAttributes();
                // Grenade explosion: largest MaxScale at 1.8 and longest TransitionTime, with
                // Damage 1.9, just below the rocket's 2.0.
                explosionAttributes.MaxScale = 1.8f;
                explosionAttributes.MinScale = 0.025f;
                explosionAttributes.Damage = 1.9f;
                explosionAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                explosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionA");
                explosionAttributes.Size = new Microsoft.Xna.Framework.Vector2(explosionAttributes.Textures[0].Width, explosionAttributes.Textures[0].Height);
                explosionAttributes.TransitionTime = 3800;
                explosionAttributes.Color = ExplosionColor;
                return explosionAttributes;
            }

            /// <summary>
            /// Team B rifle explosion; same numbers as team A's, only the texture asset differs.
            /// </summary>
            private ExplosionAttributes CreateTeamBRifleExplosion(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ExplosionAttributes explosionAttributes = new ExplosionAttributes();
                explosionAttributes.MaxScale = 0.3f;
                explosionAttributes.MinScale = 0.025f;
                explosionAttributes.Damage = 1.0f;
                explosionAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                explosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                explosionAttributes.Size = new Microsoft.Xna.Framework.Vector2(explosionAttributes.Textures[0].Width, explosionAttributes.Textures[0].Height);
                explosionAttributes.TransitionTime = 900;
                explosionAttributes.Color = ExplosionColor;
                return explosionAttributes;
            }

            private ExplosionAttributes CreateTeamBRocketExplosion(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ExplosionAttributes explosionAttributes = new ExplosionAttributes();
                explosionAttributes.MaxScale = 0.7f;
                explosionAttributes.MinScale = 0.025f;
                explosionAttributes.Damage = 2.0f;
                explosionAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                explosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                explosionAttributes.Size = new Microsoft.Xna.Framework.Vector2(explosionAttributes.Textures[0].Width, explosionAttributes.Textures[0].Height);
                explosionAttributes.TransitionTime = 1800;
                explosionAttributes.Color = ExplosionColor;
                return explosionAttributes;
            }

            private ExplosionAttributes CreateTeamBGrenadeExplosion(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ExplosionAttributes explosionAttributes = new ExplosionAttributes();
                explosionAttributes.MaxScale = 1.8f;
                explosionAttributes.MinScale = 0.025f;
                explosionAttributes.Damage = 1.9f;
                explosionAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                explosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                explosionAttributes.Size = new Microsoft.Xna.Framework.Vector2(explosionAttributes.Textures[0].Width, explosionAttributes.Textures[0].Height);
                explosionAttributes.TransitionTime = 3800;
                explosionAttributes.Color = ExplosionColor;
                return explosionAttributes;
            }

            /// <summary>
            /// Rifle projectile. Projectiles carry the TEAM_LIVE_MUNITION team id instead of a
            /// player team, Influence grows by tier (200, 400, 600), and each builds its own new
            /// explosion so no two projectiles share one.
            /// </summary>
            private ProjectileAttributes CreateTeamARifleProjectile(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ProjectileAttributes projectileAttributes = new ProjectileAttributes();
                projectileAttributes.Influence.SetValue(200);
                projectileAttributes.Speed = 200;
                projectileAttributes.TeamId.Value = TeamId.TEAM_LIVE_MUNITION;
                projectileAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                projectileAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA1");
                projectileAttributes.Size = new Microsoft.Xna.Framework.Vector2(projectileAttributes.Textures[0].Width, projectileAttributes.Textures[0].Height);
                projectileAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PROJECTILE;
                // Rifle and rocket projectiles weigh 10 and explode on contact; grenades differ on
                // both points.
                projectileAttributes.Weight = 10;
                projectileAttributes.ExplosionAttributes = CreateTeamARifleExplosion(content);
                projectileAttributes.ExplodeOnContact = true;
                return projectileAttributes;
            }

            private ProjectileAttributes CreateTeamARocketProjectile(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ProjectileAttributes projectileAttributes = new ProjectileAttributes();
                // Rocket projectile: twice the rifle's influence at the same speed of 200.
                projectileAttributes.Influence.SetValue(400);
                projectileAttributes.Speed = 200;
                projectileAttributes.TeamId.Value = TeamId.TEAM_LIVE_MUNITION;
                projectileAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                projectileAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA2");
                projectileAttributes.Size = new Microsoft.Xna.Framework.Vector2(projectileAttributes.Textures[0].Width, projectileAttributes.Textures[0].Height);
                projectileAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PROJECTILE;
                projectileAttributes.Weight = 10;
                projectileAttributes.ExplosionAttributes = CreateTeamARocketExplosion(content);
                projectileAttributes.ExplodeOnContact = true;
                return projectileAttributes;
            }

            /// <summary>
            /// Grenade projectile: the slowest at 125 and the highest influence at 600.
            /// </summary>
            private ProjectileAttributes CreateTeamAGrenadeProjectile(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ProjectileAttributes projectileAttributes = new ProjectileAttributes();
                projectileAttributes.Influence.SetValue(600);
                projectileAttributes.Speed = 125;
                projectileAttributes.TeamId.Value = TeamId.TEAM_LIVE_MUNITION;
                projectileAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                projectileAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileA3");
                projectileAttributes.Size = new Microsoft.Xna.Framework.Vector2(projectileAttributes.Textures[0].Width, projectileAttributes.Textures[0].Height);
                projectileAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PROJECTILE;
                // Grenade projectiles have zero weight and do not explode on contact, unlike the
                // other two tiers.
                projectileAttributes.Weight = 0;
                projectileAttributes.ExplodeOnContact = false;
                projectileAttributes.ExplosionAttributes = CreateTeamAGrenadeExplosion(content);
                return projectileAttributes;
            }

            /// <summary>
            /// Team B rifle projectile; numbers match team A's, only the textures differ.
            /// </summary>
            private ProjectileAttributes CreateTeamBRifleProjectile(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ProjectileAttributes projectileAttributes = new ProjectileAttributes();
                projectileAttributes.Influence.SetValue(200);
                projectileAttributes.Speed = 200;
                projectileAttributes.TeamId.Value = TeamId.TEAM_LIVE_MUNITION;
                projectileAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                projectileAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB1");
                projectileAttributes.Size = new Microsoft.Xna.Framework.Vector2(projectileAttributes.Textures[0].Width, projectileAttributes.Textures[0].Height);
                projectileAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PROJECTILE;
                projectileAttributes.Weight = 10;
                projectileAttributes.ExplosionAttributes = CreateTeamBRifleExplosion(content);
                projectileAttributes.ExplodeOnContact = true;
                return projectileAttributes;
            }

            private ProjectileAttributes CreateTeamBRocketProjectile(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ProjectileAttributes projectileAttributes = new ProjectileAttributes();
                projectileAttributes.Influence.SetValue(400);
                projectileAttributes.Speed = 200;
                projectileAttributes.TeamId.Value = TeamId.TEAM_LIVE_MUNITION;
                projectileAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                projectileAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB2");
                projectileAttributes.Size = new Microsoft.Xna.Framework.Vector2(projectileAttributes.Textures[0].Width, projectileAttributes.Textures[0].Height);
                projectileAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PROJECTILE;
                projectileAttributes.Weight = 10;
                projectileAttributes.ExplodeOnContact = true;
                projectileAttributes.ExplosionAttributes = CreateTeamBRocketExplosion(content);
                return projectileAttributes;
            }

            private ProjectileAttributes CreateTeamBGrenadeProjectile(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                ProjectileAttributes projectileAttributes = new ProjectileAttributes();
                projectileAttributes.Influence.SetValue(600);
                projectileAttributes.Speed = 125;
                projectileAttributes.TeamId.Value = TeamId.TEAM_LIVE_MUNITION;
                projectileAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                projectileAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB3");
                projectileAttributes.Size = new Microsoft.Xna.Framework.Vector2(projectileAttributes.Textures[0].Width, projectileAttributes.Textures[0].Height);
                projectileAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PROJECTILE;
                projectileAttributes.Weight = 0;
                projectileAttributes.ExplodeOnContact = false;
                projectileAttributes.ExplosionAttributes = CreateTeamBGrenadeExplosion(content);
                return projectileAttributes;
            }

            /// <summary>
            /// Rifle weapon. All weapon factories share Range 300 and differ in ChargeTime (800,
            /// 900, 2000) and in the projectile chain they build. Each call creates a new
            /// projectile and explosion, so in-place scaling in UpdateAttributes or
            /// UpdateForNextLevel stays within one weapon.
            /// </summary>
            private WeaponAttributes CreateTeamARifle(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                WeaponAttributes weaponAttributes = new WeaponAttributes();
                weaponAttributes.ChargeTime = 800;
                weaponAttributes.ProjectileAttributes.Value = CreateTeamARifleProjectile(content);
                weaponAttributes.Range = 300;
                weaponAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                weaponAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA1");
                weaponAttributes.Size = new Microsoft.Xna.Framework.Vector2(weaponAttributes.Textures[0].Width, weaponAttributes.Textures[0].Height);
                // WeaponType tags the tier separately from the texture, so code reading it does
                // not depend on asset names.
                weaponAttributes.WeaponType.Value = WeaponType.WEAPON_TYPE_RIFLE;
                return weaponAttributes;
            }

            private WeaponAttributes CreateTeamARocketLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                WeaponAttributes weaponAttributes = new WeaponAttributes();
                weaponAttributes.ChargeTime = 900;
                weaponAttributes.ProjectileAttributes.Value = CreateTeamARocketProjectile(content);
                weaponAttributes.Range = 300;
                weaponAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                weaponAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA2");
                weaponAttributes.Size = new Microsoft.Xna.Framework.Vector2(weaponAttributes.Textures[0].Width, weaponAttributes.Textures[0].Height);
                weaponAttributes.WeaponType.Value = WeaponType.WEAPON_TYPE_ROCKET_LAUNCHER;
                return weaponAttributes;
            }

            private WeaponAttributes CreateTeamAGrenadeLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                WeaponAttributes weaponAttributes = new WeaponAttributes();
                // Grenade launcher: a ChargeTime of 2000, more than twice the rocket launcher's
                // 900.
                weaponAttributes.ChargeTime = 2000;
                weaponAttributes.ProjectileAttributes.Value = CreateTeamAGrenadeProjectile(content);
                weaponAttributes.Range = 300;
                weaponAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                weaponAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA3");
                weaponAttributes.Size = new Microsoft.Xna.Framework.Vector2(weaponAttributes.Textures[0].Width, weaponAttributes.Textures[0].Height);
                weaponAttributes.WeaponType.Value = WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER;
                return weaponAttributes;
            }

            /// <summary>
            /// Team B rifle; same numbers as team A's, with "B" assets down the whole projectile
            /// chain.
            /// </summary>
            private WeaponAttributes CreateTeamBRifle(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                WeaponAttributes weaponAttributes = new WeaponAttributes();
                weaponAttributes.ChargeTime = 800;
                weaponAttributes.ProjectileAttributes.Value = CreateTeamBRifleProjectile(content);
                weaponAttributes.Range = 300;
                weaponAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                weaponAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB1");
                weaponAttributes.Size = new Microsoft.Xna.Framework.Vector2(weaponAttributes.Textures[0].Width, weaponAttributes.Textures[0].Height);
                weaponAttributes.WeaponType.Value = WeaponType.WEAPON_TYPE_RIFLE;
                return weaponAttributes;
            }

            private WeaponAttributes CreateTeamBRocketLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                WeaponAttributes weaponAttributes = new WeaponAttributes();
                weaponAttributes.ChargeTime = 900;
                weaponAttributes.ProjectileAttributes.Value = CreateTeamBRocketProjectile(content);
                weaponAttributes.Range = 300;
                weaponAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                weaponAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB2");
                weaponAttributes.Size = new Microsoft.Xna.Framework.Vector2(weaponAttributes.Textures[0].Width, weaponAttributes.Textures[0].Height);
                weaponAttributes.WeaponType.Value = WeaponType.WEAPON_TYPE_ROCKET_LAUNCHER;
                return weaponAttributes;
            }

            private WeaponAttributes CreateTeamBGrenadeLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                WeaponAttributes weaponAttributes = new WeaponAttributes();
                weaponAttributes.ChargeTime = 2000;
                weaponAttributes.ProjectileAttributes.Value = CreateTeamBGrenadeProjectile(content);
                weaponAttributes.Range = 300;
                weaponAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                weaponAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB3");
                weaponAttributes.Size = new Microsoft.Xna.Framework.Vector2(weaponAttributes.Textures[0].Width, weaponAttributes.Textures[0].Height);
                weaponAttributes.WeaponType.Value = WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER;
                return weaponAttributes;
            }

            /// <summary>
            /// Rifle grunt, used as a barracks trainee. Across tiers Influence and MaxInfluence
            /// start equal (150, 250, 350) while Speed falls (90, 80, 70) and SensorRange runs -2,
            /// -3, -4. Each grunt gets its own new weapon chain.
            /// </summary>
            private GruntAttributes CreateTeamARifleGrunt(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                GruntAttributes gruntAttributes = new GruntAttributes();
                // Influence starts at its maximum; UpdateAttributes and UpdateForNextLevel keep
                // that by setting Influence to MaxInfluence after raising it.
                gruntAttributes.Influence.SetValue(150);
                gruntAttributes.MaxInfluence = 150;
                gruntAttributes.SensorRange = -2.0f;
                gruntAttributes.Speed = 90;
                gruntAttributes.TeamId.Value = TeamId.TEAM_A;
                gruntAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                gruntAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA1");
                gruntAttributes.Size = new Microsoft.Xna.Framework.Vector2(gruntAttributes.Textures[0].Width, gruntAttributes.Textures[0].Height);
                gruntAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_GRUNT;
                gruntAttributes.WeaponAttributes.Value = CreateTeamARifle(content);
                // Grunts weigh 10,000, a hundred times a barracks' 100.
                gruntAttributes.Weight = 10000;
                return gruntAttributes;
            }

            /// <summary>
            /// Rocket grunt: higher influence and slower than the rifle grunt, armed with a rocket
            /// launcher.
            /// </summary>
            private GruntAttributes CreateTeamARocketGrunt(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                GruntAttributes gruntAttributes = new GruntAttributes();
                gruntAttributes.Influence.SetValue(250);
                gruntAttributes.MaxInfluence = 250;
                gruntAttributes.SensorRange = -3.0f;
                gruntAttributes.Speed = 80;
                gruntAttributes.TeamId.Value = TeamId.TEAM_A;
                gruntAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                gruntAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA2");
                gruntAttributes.Size = new Microsoft.Xna.Framework.Vector2(gruntAttributes.Textures[0].Width, gruntAttributes.Textures[0].Height);
                gruntAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_GRUNT;
                gruntAttributes.WeaponAttributes.Value = CreateTeamARocketLauncher(content);
                gruntAttributes.Weight = 10000;
                return gruntAttributes;
            }

            /// <summary>
            /// Grenade grunt: the most influence and the slowest movement of the three tiers.
            /// </summary>
            private GruntAttributes CreateTeamAGrenadeGrunt(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                GruntAttributes gruntAttributes = new GruntAttributes();
                gruntAttributes.Influence.SetValue(350);
                gruntAttributes.MaxInfluence = 350;
                gruntAttributes.SensorRange = -4.0f;
                gruntAttributes.Speed = 70;
                gruntAttributes.TeamId.Value = TeamId.TEAM_A;
                gruntAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                gruntAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA3");
                gruntAttributes.Size = new Microsoft.Xna.Framework.Vector2(gruntAttributes.Textures[0].Width, gruntAttributes.Textures[0].Height);
                gruntAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_GRUNT;
                gruntAttributes.WeaponAttributes.Value = CreateTeamAGrenadeLauncher(content);
                gruntAttributes.Weight = 10000;
                return gruntAttributes;
            }

            /// <summary>
            /// Team B rifle grunt; same numbers as team A's with TeamId TEAM_B and "B" assets.
            /// </summary>
            private GruntAttributes CreateTeamBRifleGrunt(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                GruntAttributes gruntAttributes = new GruntAttributes();
                gruntAttributes.Influence.SetValue(150);
                gruntAttributes.MaxInfluence = 150;
                gruntAttributes.SensorRange = -2.0f;
                gruntAttributes.Speed = 90;
                gruntAttributes.TeamId.Value = TeamId.TEAM_B;
                gruntAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                gruntAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB1");
                gruntAttributes.Size = new Microsoft.Xna.Framework.Vector2(gruntAttributes.Textures[0].Width, gruntAttributes.Textures[0].Height);
                gruntAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_GRUNT;
                gruntAttributes.WeaponAttributes.Value = CreateTeamBRifle(content);
                gruntAttributes.Weight = 10000;
                return gruntAttributes;
            }

            private GruntAttributes CreateTeamBRocketGrunt(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                GruntAttributes gruntAttributes = new GruntAttributes();
                gruntAttributes.Influence.SetValue(250);
                gruntAttributes.MaxInfluence = 250;
                gruntAttributes.SensorRange = -3.0f;
                gruntAttributes.Speed = 80;
                gruntAttributes.TeamId.Value = TeamId.TEAM_B;
                gruntAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                gruntAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB2");
                gruntAttributes.Size = new Microsoft.Xna.Framework.Vector2(gruntAttributes.Textures[0].Width, gruntAttributes.Textures[0].Height);
                gruntAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_GRUNT;
                gruntAttributes.WeaponAttributes.Value = CreateTeamBRocketLauncher(content);
                gruntAttributes.Weight = 10000;
                return gruntAttributes;
            }

            private GruntAttributes CreateTeamBGrenadeGrunt(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                GruntAttributes gruntAttributes = new GruntAttributes();
                gruntAttributes.Influence.SetValue(350);
                gruntAttributes.MaxInfluence = 350;
                gruntAttributes.SensorRange = -4.0f;
                gruntAttributes.Speed = 70;
                gruntAttributes.TeamId.Value = TeamId.TEAM_B;
                gruntAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                gruntAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB3");
                gruntAttributes.Size = new Microsoft.Xna.Framework.Vector2(gruntAttributes.Textures[0].Width, gruntAttributes.Textures[0].Height);
                gruntAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_GRUNT;
                gruntAttributes.WeaponAttributes.Value = CreateTeamBGrenadeLauncher(content);
                gruntAttributes.Weight = 10000;
                return gruntAttributes;
            }

            /// <summary>
            /// Builds the base player with 200 influence and one team A rifle. Speed 0.115 is on a
            /// different scale from the grunt speeds of 70 to 90. Callers set the team and textures
            /// afterwards, and UpdateForNextLevel builds a fresh one only to read its base numbers.
            /// </summary>
            private PlayerAttributes CreatePlayer(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                PlayerAttributes playerAttributes = new PlayerAttributes();
                playerAttributes.Influence.SetValue(200);
                playerAttributes.MaxInfluence = 200;
                playerAttributes.Speed = 0.115f;
                playerAttributes.TeamId.Value = TeamId.TEAM_B;
                playerAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                playerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA1");
                playerAttributes.Size = new Microsoft.Xna.Framework.Vector2(playerAttributes.Textures[0].Width, playerAttributes.Textures[0].Height);
                playerAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_PLAYER;
                // Starts with a single weapon slot; UpdateForNextLevel replaces this array with
                // two or three slots at StageLevel 4 and 8.
                playerAttributes.WeaponAttributes.Value = new WeaponAttributes[1];
                playerAttributes.WeaponAttributes.Value[0] = CreateTeamARifle(content);
                // The player's rifle charges in 500 instead of the grunt rifle's 800, and its
                // projectile moves at 200 * 1.5 = 300.
                playerAttributes.WeaponAttributes.Value[0].ChargeTime = 500;
                playerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Speed *= 1.5f;
                playerAttributes.Weight = 10000;
                return playerAttributes;
            }

            /// <summary>
            /// Trainee launchers: neutral team, white tint, and speed rising by tier (110, 120,
            /// 130); the A and B versions differ only in texture.
            /// </summary>
            private LauncherAttributes CreateTeamATraineeRifleLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                LauncherAttributes launcherAttributes = new LauncherAttributes();
                launcherAttributes.Color = Microsoft.Xna.Framework.Color.White;
                launcherAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                launcherAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA1");
                launcherAttributes.Size = new Microsoft.Xna.Framework.Vector2(launcherAttributes.Textures[0].Width, launcherAttributes.Textures[0].Height);
                launcherAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                launcherAttributes.Speed = 110;
                return launcherAttributes;
            }

            /// <summary>
            /// Rocket tier launcher at speed 120.
            /// </summary>
            private LauncherAttributes CreateTeamATraineeRocketLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                LauncherAttributes launcherAttributes = new LauncherAttributes();
                launcherAttributes.Color = Microsoft.Xna.Framework.Color.White;
                launcherAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                launcherAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA2");
                launcherAttributes.Size = new Microsoft.Xna.Framework.Vector2(launcherAttributes.Textures[0].Width, launcherAttributes.Textures[0].Height);
                launcherAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                launcherAttributes.Speed = 120;
                return launcherAttributes;
            }

            /// <summary>
            /// Grenade tier launcher at speed 130, the fastest of the three.
            /// </summary>
            private LauncherAttributes CreateTeamATraineeGrenadeLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                LauncherAttributes launcherAttributes = new LauncherAttributes();
                launcherAttributes.Color = Microsoft.Xna.Framework.Color.White;
                launcherAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                launcherAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponA3");
                launcherAttributes.Size = new Microsoft.Xna.Framework.Vector2(launcherAttributes.Textures[0].Width, launcherAttributes.Textures[0].Height);
                launcherAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                launcherAttributes.Speed = 130;
                return launcherAttributes;
            }

            /// <summary>
            /// Team B launchers repeat the team A numbers with "B" textures.
            /// </summary>
            private LauncherAttributes CreateTeamBTraineeRifleLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                LauncherAttributes launcherAttributes = new LauncherAttributes();
                launcherAttributes.Color = Microsoft.Xna.Framework.Color.White;
                launcherAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                launcherAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB1");
                launcherAttributes.Size = new Microsoft.Xna.Framework.Vector2(launcherAttributes.Textures[0].Width, launcherAttributes.Textures[0].Height);
                launcherAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                launcherAttributes.Speed = 110;
                return launcherAttributes;
            }

            private LauncherAttributes CreateTeamBTraineeRocketLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                LauncherAttributes launcherAttributes = new LauncherAttributes();
                launcherAttributes.Color = Microsoft.Xna.Framework.Color.White;
                launcherAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                launcherAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB2");
                launcherAttributes.Size = new Microsoft.Xna.Framework.Vector2(launcherAttributes.Textures[0].Width, launcherAttributes.Textures[0].Height);
                launcherAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                launcherAttributes.Speed = 120;
                return launcherAttributes;
            }

            private LauncherAttributes CreateTeamBTraineeGrenadeLauncher(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                LauncherAttributes launcherAttributes = new LauncherAttributes();
                launcherAttributes.Color = Microsoft.Xna.Framework.Color.White;
                launcherAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                launcherAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("WeaponB3");
                launcherAttributes.Size = new Microsoft.Xna.Framework.Vector2(launcherAttributes.Textures[0].Width, launcherAttributes.Textures[0].Height);
                launcherAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                launcherAttributes.Speed = 130;
                return launcherAttributes;
            }

            /// <summary>
            /// Rifle barracks. Barracks tiers differ in influence (500, 1000, 2000) and
            /// MaxTraineeCount (3, 4, 6); all start at Speed 5000 and weight 100. Each call builds
            /// its own trainee grunt and launcher, so later scaling of one barracks never alters
            /// another.
            /// </summary>
            private BarracksAttributes CreateTeamARifleBarracks(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                BarracksAttributes barracksAttributes = new BarracksAttributes();
                barracksAttributes.Influence.SetValue(500);
                barracksAttributes.MaxInfluence = 500;
                barracksAttributes.MaxTraineeCount = 3;
                // UpdateAttributes lowers this value and UpdateForNextLevel resets and lowers it,
                // both clamping at 1000.
                barracksAttributes.Speed = 5000;
                barracksAttributes.TeamId.Value = TeamId.TEAM_A;
                barracksAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksA1");
                barracksAttributes.Size = new Microsoft.Xna.Framework.Vector2(barracksAttributes.Textures[0].Width, barracksAttributes.Textures[0].Height);
                // The trainee template is a full grunt with its own weapon, projectile and
                // explosion, all scaled in place later.
                barracksAttributes.TraineeAttributes = CreateTeamARifleGrunt(content);
                barracksAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_BARRACKS;
                barracksAttributes.Weight = 100;
                barracksAttributes.TraineeLauncher = CreateTeamATraineeRifleLauncher(content);
                return barracksAttributes;
            }

            /// <summary>
            /// Rocket barracks: added as the second barracks when StageLevel is 4, and used as the
            /// numeric template for index 1 in UpdateForNextLevel.
            /// </summary>
            private BarracksAttributes CreateTeamARocketBarracks(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                BarracksAttributes barracksAttributes = new BarracksAttributes();
                barracksAttributes.Influence.SetValue(1000);
                barracksAttributes.MaxInfluence = 1000;
                barracksAttributes.MaxTraineeCount = 4;
                barracksAttributes.Speed = 5000;
                barracksAttributes.TeamId.Value = TeamId.TEAM_A;
                barracksAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksA2");
                barracksAttributes.Size = new Microsoft.Xna.Framework.Vector2(barracksAttributes.Textures[0].Width, barracksAttributes.Textures[0].Height);
                barracksAttributes.TraineeAttributes = CreateTeamARocketGrunt(content);
                barracksAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_BARRACKS;
                barracksAttributes.Weight = 100;
                barracksAttributes.TraineeLauncher = CreateTeamATraineeRocketLauncher(content);
                return barracksAttributes;
            }

            /// <summary>
            /// Grenade barracks: added as the third barracks when StageLevel is 8.
            /// </summary>
            private BarracksAttributes CreateTeamAGrenadeBarracks(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                BarracksAttributes barracksAttributes = new BarracksAttributes();
                barracksAttributes.Influence.SetValue(2000);
                barracksAttributes.MaxInfluence = 2000;
                barracksAttributes.MaxTraineeCount = 6;
                barracksAttributes.Speed = 5000;
                barracksAttributes.TeamId.Value = TeamId.TEAM_A;
                barracksAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksA3");
                barracksAttributes.Size = new Microsoft.Xna.Framework.Vector2(barracksAttributes.Textures[0].Width, barracksAttributes.Textures[0].Height);
                barracksAttributes.TraineeAttributes = CreateTeamAGrenadeGrunt(content);
                barracksAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_BARRACKS;
                barracksAttributes.Weight = 100;
                barracksAttributes.TraineeLauncher = CreateTeamATraineeGrenadeLauncher(content);
                return barracksAttributes;
            }

            /// <summary>
            /// Team B barracks repeat the team A numbers with TeamId TEAM_B and "B" textures.
            /// </summary>
            private BarracksAttributes CreateTeamBRifleBarracks(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                BarracksAttributes barracksAttributes = new BarracksAttributes();
                barracksAttributes.Influence.SetValue(500);
                barracksAttributes.MaxInfluence = 500;
                barracksAttributes.MaxTraineeCount = 3;
                barracksAttributes.Speed = 5000;
                barracksAttributes.TeamId.Value = TeamId.TEAM_B;
                barracksAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksB1");
                barracksAttributes.Size = new Microsoft.Xna.Framework.Vector2(barracksAttributes.Textures[0].Width, barracksAttributes.Textures[0].Height);
                barracksAttributes.TraineeAttributes = CreateTeamBRifleGrunt(content);
                barracksAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_BARRACKS;
                barracksAttributes.Weight = 100;
                barracksAttributes.TraineeLauncher = CreateTeamBTraineeRifleLauncher(content);
                return barracksAttributes;
            }

            private BarracksAttributes CreateTeamBRocketBarracks(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                BarracksAttributes barracksAttributes = new BarracksAttributes();
                barracksAttributes.Influence.SetValue(1000);
                barracksAttributes.MaxInfluence = 1000;
                barracksAttributes.MaxTraineeCount = 4;
                barracksAttributes.Speed = 5000;
                barracksAttributes.TeamId.Value = TeamId.TEAM_B;
                barracksAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksB2");
                barracksAttributes.Size = new Microsoft.Xna.Framework.Vector2(barracksAttributes.Textures[0].Width, barracksAttributes.Textures[0].Height);
                barracksAttributes.TraineeAttributes = CreateTeamBRocketGrunt(content);
                barracksAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_BARRACKS;
                barracksAttributes.Weight = 100;
                barracksAttributes.TraineeLauncher = CreateTeamBTraineeRocketLauncher(content);
                return barracksAttributes;
            }

            private BarracksAttributes CreateTeamBGrenadeBarracks(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                BarracksAttributes barracksAttributes = new BarracksAttributes();
                barracksAttributes.Influence.SetValue(2000);
                barracksAttributes.MaxInfluence = 2000;
                barracksAttributes.MaxTraineeCount = 6;
                barracksAttributes.Speed = 5000;
                barracksAttributes.TeamId.Value = TeamId.TEAM_B;
                barracksAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                barracksAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("BarracksB3");
                barracksAttributes.Size = new Microsoft.Xna.Framework.Vector2(barracksAttributes.Textures[0].Width, barracksAttributes.Textures[0].Height);
                barracksAttributes.TraineeAttributes = CreateTeamBGrenadeGrunt(content);
                barracksAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_BARRACKS;
                barracksAttributes.Weight = 100;
                barracksAttributes.TraineeLauncher = CreateTeamBTraineeGrenadeLauncher(content);
                return barracksAttributes;
            }

            /// <summary>
            /// Configures the existing barrier template in place; the constructor must have created
            /// BarriorAttributes. It starts from "Barrior1", and UpdateForNextLevel and
            /// UpdateTextures later switch the texture by StageLevel.
            /// </summary>
            private void CreateBarriorAttributes(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                BarriorAttributes.Color = Microsoft.Xna.Framework.Color.White;
                BarriorAttributes.Influence.SetValue(1000);
                BarriorAttributes.TeamId.Value = TeamId.TEAM_NEUTRAL;
                BarriorAttributes.Textures = new Microsoft.Xna.Framework.Graphics.Texture2D[1];
                BarriorAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Barrior" + 1.ToString());
                BarriorAttributes.Size = new Microsoft.Xna.Framework.Vector2(BarriorAttributes.Textures[0].Width, BarriorAttributes.Textures[0].Height);
                BarriorAttributes.Type.Value = GameMapComponentType.GAME_MAP_COMPONENT_TYPE_BARRIOR;
                // Barriers weigh 10,000 like grunts, well below the fences' 1,000,000.
                BarriorAttributes.Weight = 10000;
            }

            /// <summary>
            /// Builds a brand-new stage. Order matters: player weapon textures load first because
            /// the player's weapon copies one of them, and CreateTopBottom runs before
            /// CreateLeftRight because side fence height is computed from the bottom fence. Each
            /// team starts with one rifle barracks, and the player is attached to one of them.
            /// </summary>
            private void InitializeNewStageAttributes(Microsoft.Xna.Framework.Content.ContentManager content, bool playerOnTeamA)
            {
                this.PlayerA1Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA1");
                this.PlayerA2Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA2");
                this.PlayerA3Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerA3");
                this.PlayerB1Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB1");
                this.PlayerB2Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB2");
                this.PlayerB3Texture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("PlayerB3");

                CreateBackgroundTiles(content);
                CreateTopBottom(content);
                CreateLeftRight(content);
                // Both teams start with exactly one barracks, the rifle tier at index 0, which is
                // what UpdateTextures and UpdateForNextLevel expect for the first tier.
                BarracksAttributes barracksAttributesA = CreateTeamARifleBarracks(content);
                BarracksAttributes barracksAttributesB = CreateTeamBRifleBarracks(content);

                // The player lives inside a barracks, not as a separate list; other methods find
                // the player by scanning for a non-null PlayerAttributes.
                if (playerOnTeamA)
                {
                    // CreatePlayer already builds a team A rifle chain, so this branch only sets
                    // the grunt texture, the team and the player weapon texture.
                    PlayerAttributes playerAttributes = CreatePlayer(content);
                    playerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntA1");
                    playerAttributes.TeamId.Value = TeamId.TEAM_A;
                    playerAttributes.WeaponAttributes.Value[0].Textures[0] = this.PlayerA1Texture;
                    barracksAttributesA.PlayerAttributes = playerAttributes;
                    this.PlayerTeam = TeamId.TEAM_A;
                }
                else
                {
                    // CreatePlayer built the rifle chain with team A assets, so this branch also
                    // replaces the projectile and explosion textures with the team B ones.
                    PlayerAttributes playerAttributes = CreatePlayer(content);
                    playerAttributes.TeamId.Value = TeamId.TEAM_B;
                    playerAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("GruntB1");
                    playerAttributes.WeaponAttributes.Value[0].Textures[0] = this.PlayerB1Texture;
                    playerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ProjectileB1");
                    playerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("ExplosionB");
                    barracksAttributesB.PlayerAttributes = playerAttributes;
                    this.PlayerTeam = TeamId.TEAM_B;
                }

                // Replaces any earlier barracks arrays with single-element arrays, so calling
                // Initialize again starts both teams over at one barracks.
                TeamAAttributes.BarracksAttributes.Value = new BarracksAttributes[1];
                TeamAAttributes.BarracksAttributes.Value[0] = barracksAttributesA;
                TeamBAttributes.BarracksAttributes.Value = new BarracksAttributes[1];
                TeamBAttributes.BarracksAttributes.Value[0] = barracksAttributesB;
                CreateBarriorAttributes(content);
                // Seven barriers are placed from the single shared template.
                BarriorCount = 7;
            }

            /// <summary>
            /// Advances one stage. The player is found by scanning only team A's barracks; if none
            /// holds it, team B is assumed. The other team gets a random boost through
            /// UpdateAttributes, and then every barracks on both teams may train two more trainees.
            /// </summary>
            public void UpdateForNextStage(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                this.StageNumber += 1;
                // Each random increase is at most 7.37 percent of the current value, because every
                // factor is NextDouble() times this.
                float percentage = 0.0737f;
                bool hasPlayer = false;

                foreach (BarracksAttributes ba in TeamAAttributes.BarracksAttributes.Value)
                {
                    if (ba.PlayerAttributes != null)
                    {
                        hasPlayer = true;
                        break;
                    }
                }

                // The boost goes to the team that does not hold the player, so the player's own
                // side is left unchanged at a stage change.
                if (hasPlayer)
                {
                    UpdateAttributes(TeamBAttributes, percentage, content);
                }
                else
                {
                    UpdateAttributes(TeamAAttributes, percentage, content);
                }

                // Applied to both teams every stage, so a rifle barracks starting at 3 allows 5
                // after one stage and 7 after two.
                foreach (BarracksAttributes barracksAttributes in TeamAAttributes.BarracksAttributes.Value)
                {
                    barracksAttributes.MaxTraineeCount += 2;
                }

                foreach (BarracksAttributes barracksAttributes in TeamBAttributes.BarracksAttributes.Value)
                {
                    barracksAttributes.MaxTraineeCount += 2;
                }
            }

            /// <summary>
            /// Raises or lowers each stat of every barracks in the given team by its own random
            /// fraction: change = r * value * percentage, with r from NextDouble() in [0, 1).
            /// Changes compound from call to call, since each starts from the current value. At
            /// StageLevel 4 or 8 it also adds a barracks and raises MaxTrainees.
            /// </summary>
            private void UpdateAttributes(TeamAttributes teamAttributes, float percentage, Microsoft.Xna.Framework.Content.ContentManager content)
            {
                // A new Random for each call; each stat below draws its own factor, so they grow
                // by different amounts.
                System.Random random = new System.Random();

                foreach(BarracksAttributes barracksAttributes in teamAttributes.BarracksAttributes.Value)
                {
                    // Example with MaxInfluence 500, r = 0.5 and percentage 0.0737: 500 + 0.5 *
                    // 500 * 0.0737 = 518.425. Influence is then refilled to the new maximum.
                    barracksAttributes.MaxInfluence += (float)((float)random.NextDouble() * barracksAttributes.MaxInfluence * percentage);
                    barracksAttributes.Influence.SetValue(barracksAttributes.MaxInfluence);
                    // Barracks Speed goes down, not up: with 5000 and r = 0.8 it becomes 5000 -
                    // 294.8 = 4705.2. It is then clamped at 1000.
                    barracksAttributes.Speed -= (float)((float)random.NextDouble() * barracksAttributes.Speed * percentage);

                    if (barracksAttributes.Speed < 1000) 
                    { 
                        barracksAttributes.Speed = 1000;
                    }

                    // Trainee influence, trainee speed and launcher speed all go up by their own
                    // random fractions.
                    barracksAttributes.TraineeAttributes.MaxInfluence += (float)((float)random.NextDouble() * barracksAttributes.TraineeAttributes.MaxInfluence * percentage);
                    barracksAttributes.TraineeAttributes.Influence.SetValue(barracksAttributes.TraineeAttributes.MaxInfluence);
                    barracksAttributes.TraineeAttributes.Speed += (float)((float)random.NextDouble() * barracksAttributes.TraineeAttributes.Speed * percentage);
                    barracksAttributes.TraineeLauncher.Speed += (float)((float)random.NextDouble() * barracksAttributes.TraineeLauncher.Speed * percentage);

                    // Only a trainee typed as a grunt has its weapon chain scaled; any other type
                    // keeps its weapon unchanged.
                    if (barracksAttributes.TraineeAttributes.Type.Value.Equals(GameMapComponentType.GAME_MAP_COMPONENT_TYPE_GRUNT))
                    {
                        GruntAttributes gruntAttributes = barracksAttributes.TraineeAttributes;
                        WeaponAttributes weaponAttributes = gruntAttributes.WeaponAttributes.Value;
                        // ChargeTime goes down: 800 with r = 0.5 gives 800 - 800 * 0.03685 =
                        // 770.52. It is clamped at 50.
                        weaponAttributes.ChargeTime -= weaponAttributes.ChargeTime * ((float)random.NextDouble() * percentage);
                        if (weaponAttributes.ChargeTime < 50) { weaponAttributes.ChargeTime = 50; }
                        ProjectileAttributes projectileAttributes = weaponAttributes.ProjectileAttributes.Value;
                        // Projectile speed, explosion damage and explosion TransitionTime each go
                        // up by a separate random fraction.
                        projectileAttributes.Speed += (float)((float)random.NextDouble() * projectileAttributes.Speed * percentage);
                        ExplosionAttributes explosionAttributes = projectileAttributes.ExplosionAttributes;
                        explosionAttributes.Damage += (float)((float)random.NextDouble() * explosionAttributes.Damage * percentage);
                        explosionAttributes.TransitionTime += (float)((float)random.NextDouble() * explosionAttributes.TransitionTime * percentage);
                    }
                }

                // At StageLevel 4 the team gets a second barracks of rocket tier, keeping its
                // first barracks. Each call made while StageLevel is 4 builds this two-element
                // array anew, so index 1 always holds a freshly created rocket barracks and
                // MaxTrainees gains 2 each time.
                if (StageLevel == 4) 
                {
                    MaxTrainees += 2;
                    BarracksAttributes[] barracksList = new BarracksAttributes[2];
                    barracksList[0] = teamAttributes.BarracksAttributes.Value[0];

                    // The team of barracks 0 decides whether the A or B rocket barracks is built.
                    if (teamAttributes.BarracksAttributes.Value[0].TeamId.Value.Equals(TeamId.TEAM_A))
                    {
                        barracksList[1] = CreateTeamARocketBarracks(content);
                    }
                    else
                    {
                        barracksList[1] = CreateTeamBRocketBarracks(content);
                    }

                    teamAttributes.BarracksAttributes.Value = barracksList;
                }
                else if (StageLevel == 8)
                {
                    MaxTrainees += 2;
                    BarracksAttributes[] barracksList = new BarracksAttributes[3];
                    barracksList[0] = teamAttributes.BarracksAttributes.Value[0];
                    barracksList[1] = teamAttributes.BarracksAttributes.Value[1];

                    if (teamAttributes.BarracksAttributes.Value[0].TeamId.Value.Equals(TeamId.TEAM_A))
                    {
                        barracksList[2] = CreateTeamAGrenadeBarracks(content);
                    }
                    else
                    {
                        barracksList[2] = CreateTeamBGrenadeBarracks(content);
                    }

                    teamAttributes.BarracksAttributes.Value = barracksList;
                }
            }

            /// <summary>
            /// Starts a new level. StageNumber is reset and UpdateForNextStage runs, so StageNumber
            /// ends at 1, the other team gets a random boost and every barracks gains 2 trainee
            /// slots. Then the background and barrier textures follow StageLevel, and every
            /// barracks of the player's team is reset to template numbers scaled by PlayerLevel. At
            /// StageLevel 4 or 8 that team gains a barracks, the player gains a weapon and moves to
            /// the newest barracks.
            /// </summary>
            public void UpdateForNextLevel(Microsoft.Xna.Framework.Content.ContentManager content)
            {
                this.StageNumber = 0;
                UpdateForNextStage(content);

                // Writes slot 0 of the existing texture arrays, which CreateBackgroundTiles and
                // CreateBarriorAttributes created.
                this.BackgroundAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Background" + StageLevel.ToString());
                this.BarriorAttributes.Textures[0] = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Barrior" + StageLevel.ToString());

                bool hasPlayer = false;

                foreach (BarracksAttributes ba in TeamAAttributes.BarracksAttributes.Value)
                {
                    if (ba.PlayerAttributes != null)
                    {
                        hasPlayer = true;
                        break;
                    }
                }

                // Unlike UpdateForNextStage, this picks the team that holds the player; if team
                // A's barracks have no player, team B is used.
                TeamAttributes selectedTeam = TeamAAttributes;

                if (!hasPlayer)
                {
                    selectedTeam = TeamBAttributes;
                }

                // A fixed rate, not random: each PlayerLevel stat adds 5.03 percent of the base
                // value per point.
                float percentage = 0.0503f;

                // Templates exist only for indices 0 to 2; with a fourth barracks
                // tempBarracksAttributes stays null and the next uses of it throw, so the team
                // must hold at most three barracks.
                for (int barracksAttributeId = 0; barracksAttributeId < selectedTeam.BarracksAttributes.Value.Count(); barracksAttributeId++)
                {
                    BarracksAttributes tempBarracksAttributes = null;

                    // Only numbers are read from these templates, never textures, and the team A
                    // and team B templates of a tier hold the same numbers, so the template's team
                    // does not change the result.
                    if (barracksAttributeId == 0)
                    {
                        tempBarracksAttributes = CreateTeamARifleBarracks(content);
                    }
                    else if (barracksAttributeId == 1)
                    {
                        tempBarracksAttributes = CreateTeamARocketBarracks(content);
                    }
                    else if (barracksAttributeId == 2)
                    {
                        tempBarracksAttributes = CreateTeamBGrenadeBarracks(content);
                    }

                    BarracksAttributes barracksAttributes = selectedTeam.BarracksAttributes.Value[barracksAttributeId];
                    // Base influence is multiplied by index + 1 before scaling: the rocket
                    // barracks at index 1 starts from 1000 * 2 = 2000, and with Resistance 2 it
                    // becomes 2000 + 2 * 0.0503 * 2000 = 2201.2. Influence is then refilled to
                    // that maximum.
                    barracksAttributes.MaxInfluence = tempBarracksAttributes.MaxInfluence + (tempBarracksAttributes.MaxInfluence * barracksAttributeId);
                    barracksAttributes.MaxInfluence += (float)(this.PlayerLevel.Resistance * percentage * barracksAttributes.MaxInfluence);
                    barracksAttributes.Influence.SetValue(barracksAttributes.MaxInfluence);
                    // Adds one more trainee slot on top of the 2 that UpdateForNextStage already
                    // added.
                    barracksAttributes.MaxTraineeCount += 1;
                    // Speed restarts from the template's 5000 and drops by PlayerLevel.Speed: with
                    // Speed 3, 5000 - 3 * 0.0503 * 5000 = 4245.5. It is then clamped at 1000.
                    barracksAttributes.Speed = tempBarracksAttributes.Speed;
                    barracksAttributes.Speed -= (float)(this.PlayerLevel.Speed * percentage * barracksAttributes.Speed);

                    if (barracksAttributes.Speed < 1000)
                    {
                        barracksAttributes.Speed = 1000;
                    }

                    // Trainee influence uses the same index + 1 multiplier and Resistance scaling
                    // as the barracks.
                    barracksAttributes.TraineeAttributes.MaxInfluence = tempBarracksAttributes.TraineeAttributes.MaxInfluence + (tempBarracksAttributes.TraineeAttributes.MaxInfluence * barracksAttributeId);
                    barracksAttributes.TraineeAttributes.MaxInfluence += (float)(this.PlayerLevel.Resistance * percentage * barracksAttributes.TraineeAttributes.MaxInfluence);
                    barracksAttributes.TraineeAttributes.Influence.SetValue(barracksAttributes.TraineeAttributes.MaxInfluence);
                    // Launcher speed and trainee speed restart from their templates and rise with
                    // PlayerLevel.Speed.
                    barracksAttributes.TraineeLauncher.Speed = tempBarracksAttributes.TraineeLauncher.Speed;
                    barracksAttributes.TraineeLauncher.Speed += (float)(this.PlayerLevel.Speed * percentage * (float)barracksAttributes.TraineeLauncher.Speed);
                    barracksAttributes.TraineeAttributes.Speed = tempBarracksAttributes.TraineeAttributes.Speed;
                    barracksAttributes.TraineeAttributes.Speed += (float)(this.PlayerLevel.Speed * percentage * barracksAttributes.TraineeAttributes.Speed);

                     // Each tier's weapon is reset to its template and scaled by its own
                     // PlayerLevel stat: Enticer for index 0, Persuader for 1, ParadigmShifter for
                     // 2. Resetting first means repeated level changes do not compound, unlike
                     // UpdateAttributes.
                     if (barracksAttributes.TraineeAttributes.Type.Value.Equals(GameMapComponentType.GAME_MAP_COMPONENT_TYPE_GRUNT))
                    {
                        GruntAttributes tempGruntAttributes = tempBarracksAttributes.TraineeAttributes;
                        GruntAttributes gruntAttributes = barracksAttributes.TraineeAttributes;

                        if (barracksAttributeId == 0)
                        {
                            gruntAttributes.WeaponAttributes.Value.ChargeTime = tempGruntAttributes.WeaponAttributes.Value.ChargeTime;
                                // Example with the rifle template's 800 and Enticer 2: 800 - 2 *
                                // 0.0503 * 800 = 719.52. Clamped at 50.
                                gruntAttributes.WeaponAttributes.Value.ChargeTime -= (float)(this.PlayerLevel.Enticer * percentage * gruntAttributes.WeaponAttributes.Value.ChargeTime);
                            if (gruntAttributes.WeaponAttributes.Value.ChargeTime < 50) { gruntAttributes.WeaponAttributes.Value.ChargeTime = 50; }
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed;
                            // Projectile speed, explosion damage and TransitionTime restart from
                            // the template and rise by Enticer * 5.03 percent.
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed += (float)(this.PlayerLevel.Enticer * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed);
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage;
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage += (float)(this.PlayerLevel.Enticer * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage);
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime;
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime += (float)(this.PlayerLevel.Enticer * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime);
                        }
                        else if (barracksAttributeId == 1)
                        {
                            // Rocket tier: the same reset-then-scale steps, driven by Persuader.
                            gruntAttributes.WeaponAttributes.Value.ChargeTime = tempGruntAttributes.WeaponAttributes.Value.ChargeTime;
                            gruntAttributes.WeaponAttributes.Value.ChargeTime -= (float)(this.PlayerLevel.Persuader * percentage * gruntAttributes.WeaponAttributes.Value.ChargeTime);
                            if (gruntAttributes.WeaponAttributes.Value.ChargeTime < 50) { gruntAttributes.WeaponAttributes.Value.ChargeTime = 50; }
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed;
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed += (float)(this.PlayerLevel.Persuader * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed);
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage;
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage += (float)(this.PlayerLevel.Persuader * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage);
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime;
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime += (float)(this.PlayerLevel.Persuader * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime);
                        }
                        else if (barracksAttributeId == 2)
                        {
                            // Grenade tier: the same reset-then-scale steps, driven by
                            // ParadigmShifter.
                            gruntAttributes.WeaponAttributes.Value.ChargeTime = tempGruntAttributes.WeaponAttributes.Value.ChargeTime;
                            gruntAttributes.WeaponAttributes.Value.ChargeTime -= (float)(this.PlayerLevel.ParadigmShifter * percentage * gruntAttributes.WeaponAttributes.Value.ChargeTime);
                            if (gruntAttributes.WeaponAttributes.Value.ChargeTime < 50) { gruntAttributes.WeaponAttributes.Value.ChargeTime = 50; }
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed;
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed += (float)(this.PlayerLevel.ParadigmShifter * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed);
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage;
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage += (float)(this.PlayerLevel.ParadigmShifter * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage);
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime;
                            gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime += (float)(this.PlayerLevel.ParadigmShifter * percentage * gruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime);
                        }
                    }

                    // The barracks holding the player also has the player's stats reset from a
                    // fresh CreatePlayer result and scaled by PlayerLevel.
                    if (barracksAttributes.PlayerAttributes != null)
                    {
                        PlayerAttributes tempPlayerAttributes = CreatePlayer(content);
                        PlayerAttributes playerAttributes = barracksAttributes.PlayerAttributes;
                        // Player influence uses the index of the barracks it sits in: 200 at index
                        // 0, 400 at index 1 and 600 at index 2, before the Resistance scaling.
                        playerAttributes.MaxInfluence = tempPlayerAttributes.MaxInfluence + (tempPlayerAttributes.MaxInfluence * barracksAttributeId);
                        playerAttributes.MaxInfluence += (float)(this.PlayerLevel.Resistance * percentage * playerAttributes.MaxInfluence);
                        playerAttributes.Influence.SetValue(playerAttributes.MaxInfluence);
                        // Player speed restarts at 0.115 and rises with PlayerLevel.Speed; with
                        // Speed 3 it becomes 0.115 * (1 + 0.1509), about 0.1324.
                        playerAttributes.Speed = tempPlayerAttributes.Speed;
                        playerAttributes.Speed += (float)(this.PlayerLevel.Speed * percentage * playerAttributes.Speed);

                        // At StageLevel 4 the player keeps its first weapon and gains a rocket
                        // launcher carrying the player weapon texture. This runs while the player
                        // still sits in barracks 0; the move to the new barracks happens after
                        // this loop.
                        if (StageLevel == 4)
                        {
                            MaxTrainees += 2;
                            WeaponAttributes[] weaponAttributesList = new WeaponAttributes[2];
                            weaponAttributesList[0] = playerAttributes.WeaponAttributes.Value[0];

                            // The barracks' own team decides between the A and B rocket launcher
                            // and the matching player texture.
                            if (barracksAttributes.TeamId.Value.Equals(TeamId.TEAM_A))
                            {
                                weaponAttributesList[1] = CreateTeamARocketLauncher(content);
                                weaponAttributesList[1].Textures[0] = this.PlayerA2Texture;
                            }
                            else
                            {
                                weaponAttributesList[1] = CreateTeamBRocketLauncher(content);
                                weaponAttributesList[1].Textures[0] = this.PlayerB2Texture;
                            }

                            playerAttributes.WeaponAttributes.Value = weaponAttributesList;
                        }
                        else if (StageLevel == 8)
                        {
                            MaxTrainees += 2;
                            WeaponAttributes[] weaponAttributesList = new WeaponAttributes[3];
                            weaponAttributesList[0] = playerAttributes.WeaponAttributes.Value[0];
                            weaponAttributesList[1] = playerAttributes.WeaponAttributes.Value[1];

                            if (barracksAttributes.TeamId.Value.Equals(TeamId.TEAM_A))
                            {
                                weaponAttributesList[2] = CreateTeamAGrenadeLauncher(content);
                                weaponAttributesList[2].Textures[0] = this.PlayerA3Texture;
                            }
                            else
                            {
                                weaponAttributesList[2] = CreateTeamBGrenadeLauncher(content);
                                weaponAttributesList[2].Textures[0] = this.PlayerB3Texture;
                            }

                            playerAttributes.WeaponAttributes.Value = weaponAttributesList;
                        }

                        // Every player weapon slot is reset from a base value and scaled: slot 0
                        // from the player's own rifle (ChargeTime 500, projectile speed 300), slot
                        // 1 from the rocket grunt's weapon, slot 2 from the grenade grunt's
                        // weapon, each with the same PlayerLevel stat used for that tier's grunts.
                        for (int weaponAttributeId = 0; weaponAttributeId < playerAttributes.WeaponAttributes.Value.Count(); weaponAttributeId++)
                        {
                            WeaponAttributes weaponAttributes = playerAttributes.WeaponAttributes.Value[weaponAttributeId];
                            ProjectileAttributes projectileAttributes = weaponAttributes.ProjectileAttributes.Value;
                            ExplosionAttributes explosionAttributes = projectileAttributes.ExplosionAttributes;
                            float tempValue = (500 + weaponAttributeId * 500);

                            if (weaponAttributeId == 0)
                            {
                                // Example with the base ChargeTime 500 and Enticer 2: 500 - 2 *
                                // 0.0503 * 500 = 449.7. Clamped at 50.
                                tempValue = tempPlayerAttributes.WeaponAttributes.Value[0].ChargeTime;
                                weaponAttributes.ChargeTime = tempValue;
                                weaponAttributes.ChargeTime -= (float)(this.PlayerLevel.Enticer * percentage * weaponAttributes.ChargeTime);
                                if (weaponAttributes.ChargeTime < 50) { weaponAttributes.ChargeTime = 50; }
                                tempValue = tempPlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.Speed;
                                projectileAttributes.Speed = tempValue;
                                // Starting from 300, Enticer 2 gives 300 + 30.18 = 330.18.
                                projectileAttributes.Speed += (float)(this.PlayerLevel.Enticer * percentage * projectileAttributes.Speed);
                                tempValue = tempPlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.Damage;
                                explosionAttributes.Damage = tempValue;
                                explosionAttributes.Damage += (float)(this.PlayerLevel.Enticer * percentage * explosionAttributes.Damage);
                                tempValue = (float)tempPlayerAttributes.WeaponAttributes.Value[0].ProjectileAttributes.Value.ExplosionAttributes.TransitionTime;
                                explosionAttributes.TransitionTime = tempValue;
                                explosionAttributes.TransitionTime += (float)(this.PlayerLevel.Enticer * percentage * explosionAttributes.TransitionTime);
                            }
                            else if (weaponAttributeId == 1)
                            {
                                // A whole rocket barracks is built only to read its trainee
                                // weapon's base numbers for slot 1.
                                tempBarracksAttributes = CreateTeamARocketBarracks(content);
                                GruntAttributes tempGruntAttributes = tempBarracksAttributes.TraineeAttributes;
                                tempValue = tempGruntAttributes.WeaponAttributes.Value.ChargeTime;
                                weaponAttributes.ChargeTime = tempValue;
                                weaponAttributes.ChargeTime -= (float)(this.PlayerLevel.Persuader * percentage * weaponAttributes.ChargeTime);
                                if (weaponAttributes.ChargeTime < 50) { weaponAttributes.ChargeTime = 50; }
                                tempValue = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed;
                                projectileAttributes.Speed = tempValue;
                                projectileAttributes.Speed += (float)(this.PlayerLevel.Persuader * percentage * projectileAttributes.Speed);
                                tempValue = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage;
                                explosionAttributes.Damage = tempValue;
                                explosionAttributes.Damage += (float)(this.PlayerLevel.Persuader * percentage * explosionAttributes.Damage);
                                tempValue = (float)tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime;
                                explosionAttributes.TransitionTime = tempValue;
                                explosionAttributes.TransitionTime += (float)(this.PlayerLevel.Persuader * percentage * explosionAttributes.TransitionTime);
                            }
                            else if (weaponAttributeId == 2)
                            {
                                // Likewise a grenade barracks is built only to read base numbers
                                // for slot 2.
                                tempBarracksAttributes = CreateTeamAGrenadeBarracks(content);
                                GruntAttributes tempGruntAttributes = tempBarracksAttributes.TraineeAttributes;
                                tempValue = tempGruntAttributes.WeaponAttributes.Value.ChargeTime;
                                weaponAttributes.ChargeTime = tempValue;
                                weaponAttributes.ChargeTime -= (float)(this.PlayerLevel.ParadigmShifter * percentage * weaponAttributes.ChargeTime);
                                if (weaponAttributes.ChargeTime < 50) { weaponAttributes.ChargeTime = 50; }
                                tempValue = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Speed;
                                projectileAttributes.Speed = tempValue;
                                projectileAttributes.Speed += (float)(this.PlayerLevel.ParadigmShifter * percentage * projectileAttributes.Speed);
                                tempValue = tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Damage;
                                explosionAttributes.Damage = tempValue;
                                explosionAttributes.Damage += (float)(this.PlayerLevel.ParadigmShifter * percentage * explosionAttributes.Damage);
                                tempValue = (float)tempGruntAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.TransitionTime;
                                explosionAttributes.TransitionTime = tempValue;
                                explosionAttributes.TransitionTime += (float)(this.PlayerLevel.ParadigmShifter * percentage * explosionAttributes.TransitionTime);
                            }
                        }
                    }
                }

                // At StageLevel 4 the player's team gains a rocket barracks at index 1 and the
                // player moves there. This runs after the stat loop, so the new barracks keeps its
                // fresh template numbers for this level.
                if (StageLevel == 4)
                {
                    BarracksAttributes[] barracksList = new BarracksAttributes[2];
                    barracksList[0] = selectedTeam.BarracksAttributes.Value[0];

                    if (selectedTeam.BarracksAttributes.Value[0].TeamId.Value.Equals(TeamId.TEAM_A))
                    {
                        barracksList[1] = CreateTeamARocketBarracks(content);
                    }
                    else
                    {
                        barracksList[1] = CreateTeamBRocketBarracks(content);
                    }

                    // The same player object moves from barracks 0 to barracks 1, so the player
                    // must be in barracks 0 here; otherwise the next line throws. Its texture
                    // becomes the new barracks' trainee texture, and barracks 0 is left without a
                    // player, which keeps exactly one barracks holding it.
                    barracksList[1].PlayerAttributes = barracksList[0].PlayerAttributes;
                    barracksList[1].PlayerAttributes.Textures[0] = barracksList[1].TraineeAttributes.Textures[0];
                    barracksList[0].PlayerAttributes = null;
                    selectedTeam.BarracksAttributes.Value = barracksList;

                }
                else if (StageLevel == 8)
                {
                    // At StageLevel 8 the first two barracks are kept and a grenade barracks is
                    // added at index 2; the team must already hold two barracks.
                    BarracksAttributes[] barracksList = new BarracksAttributes[3];
                    barracksList[0] = selectedTeam.BarracksAttributes.Value[0];
                    barracksList[1] = selectedTeam.BarracksAttributes.Value[1];

                    if (selectedTeam.BarracksAttributes.Value[0].TeamId.Value.Equals(TeamId.TEAM_A))
                    {
                        barracksList[2] = CreateTeamAGrenadeBarracks(content);
                    }
                    else
                    {
                        barracksList[2] = CreateTeamBGrenadeBarracks(content);
                    }

                    // The player moves from barracks 1 to barracks 2 and takes that barracks'
                    // trainee texture, which matches UpdateTextures expecting three player weapons
                    // at index 2. The player must be in barracks 1 here, or the next line throws.
                    barracksList[2].PlayerAttributes = barracksList[1].PlayerAttributes;
                    barracksList[2].PlayerAttributes.Textures[0] = barracksList[2].TraineeAttributes.Textures[0];
                    barracksList[1].PlayerAttributes = null;
                    selectedTeam.BarracksAttributes.Value = barracksList;
                }
            }
        }
}
