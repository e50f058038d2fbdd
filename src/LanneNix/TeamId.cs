using System;
using System.Xml.Serialization;

namespace LanneNix
{
    /// <summary>
    /// Type-safe enum to identify which team the factory creates or mode it's in
    /// </summary>
    
    [Serializable]
    public class TeamId
    {
        [XmlIgnore]
        public static TeamId TEAM_NEUTRAL = new TeamId(0);

        [XmlIgnore]
        public static TeamId TEAM_A = new TeamId(1);

        [XmlIgnore]
        public static TeamId TEAM_B = new TeamId(2);
        [XmlIgnore]
        public static TeamId TEAM_LIVE_MUNITION = new TeamId(3);

        /// <summary>
        /// Public so XmlSerializer writes it; the static instances are ignored. Equality compares
        /// only this byte, so a deserialized TeamId equals the matching static one.
        /// </summary>
        public byte id;

        public TeamId()
        {
            id = 0;

        }

        private TeamId(byte id)
        {
            this.id = id;
        }

        /**
         * Override the equals method to properly implement equality of the TeamId class
         */
        public override bool Equals(object obj)
        {
            // obj must be a TeamId; the cast does not accept other types.
            return Equals((TeamId)obj);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public bool Equals(TeamId tid)
        {
            return this.id == tid.id;
        }

        /// <summary>
        /// True only for TEAM_A and TEAM_B. Neutral and live munition are never team players.
        /// </summary>
        public bool IsTeamPlayer()
        {
            return this.id == TEAM_A.id || this.id == TEAM_B.id;
        }
    } // end of TeamId
} // end of namespace LanneNix
