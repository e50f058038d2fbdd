using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanneNix
{
    /// <summary>
    /// The base of every attributes class: what an engine component is drawn with,
    /// and the team it plays for. Saved with the stage attributes; the textures are
    /// reloaded by StageAttributes.UpdateTextures instead.
    /// </summary>
    [Serializable]
    public abstract class EngineComponentAttributes
    {
        public EngineComponentAttributes()
        {
            TeamId = new GameAttribute<TeamId>();
            TeamId.Value = LanneNix.TeamId.TEAM_NEUTRAL;
            Textures = new Texture2D[1];
            Color = Color.White;
            Scale = 1;
        }

        public GameAttribute<TeamId> TeamId { get; set; }

        [XmlIgnore]
        public Texture2D[] Textures { get; set; }

        public Vector2 Size { get; set; }

        public Color Color { get; set; }

        public float Scale { get; set; }

        protected abstract EngineComponentAttributes ConstructObject();

        /// <summary>
        /// Copies the values into the target's own objects, so that every component
        /// changes its own team and textures.
        /// </summary>
        public virtual void CopyTo(EngineComponentAttributes c)
        {
            c.TeamId.Value = TeamId.Value;
            c.Textures = (Texture2D[])Textures.Clone();
            c.Size = Size;
            c.Color = Color;
            c.Scale = Scale;
        }
    }
}
