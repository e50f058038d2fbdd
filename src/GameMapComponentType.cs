/*
 * Defines a fixed set of map component kinds as shared static instances, each identified by a
 * single integer. Equality and hashing use only that integer, so clones and separately built
 * instances with the same number compare equal.
 */
using System;

namespace LanneNix
{
    [Serializable]
    public class GameMapComponentType : ICloneable
    {
        public static GameMapComponentType GAME_MAP_COMPONENT_TYPE_GRUNT = new GameMapComponentType(0);
        public static GameMapComponentType GAME_MAP_COMPONENT_TYPE_PLAYER = new GameMapComponentType(1);
        public static GameMapComponentType GAME_MAP_COMPONENT_TYPE_BARRIOR = new GameMapComponentType(2);
        public static GameMapComponentType GAME_MAP_COMPONENT_TYPE_BARRACKS = new GameMapComponentType(3);
        public static GameMapComponentType GAME_MAP_COMPONENT_TYPE_PROJECTILE = new GameMapComponentType(4);

        public int type;

        /// <summary>
        /// An instance built here has type 0 and so equals GRUNT.
        /// </summary>
        public GameMapComponentType()
        {
            type = 0;
        }

        private GameMapComponentType(int t)
        {
            this.type = t;
        }

        /// <summary>
        /// Casts obj directly, so an argument of another type throws rather than returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.type == ((GameMapComponentType)obj).type;
        }

        public override int GetHashCode()
        {
            return this.type;
        }

        #region ICloneable Members

        /// <summary>
        /// The only field is an int, so the copy is fully independent.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
