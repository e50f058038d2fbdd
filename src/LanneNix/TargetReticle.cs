/*
 * Keeps a reticle over a chosen map component. Setting Target subscribes to that component's
 * position and dispose events, and each position change moves the reticle to match. While it has a
 * target, the reticle is registered with the game environment as a neutral-team component updated
 * after others.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace LanneNix
{
    public class TargetReticle : EngineComponent
    {
        GameMapComponent target;

        public TargetReticle() : base()
        {
            target = null;
        }

        public override void Initialize(EngineComponentAttributes a)
        {
            base.Initialize(a);
            // Half the size as origin centres the reticle on the target's position, e.g. size
            // 32x32 gives origin (16,16).
            Origin = new Vector2(Attributes.Size.X / 2f, Attributes.Size.Y / 2f);
        }

        public GameMapComponent Target
        {
            get { return target; }
            set
            {
                // Drops the old target's listeners so a replaced target no longer moves the
                // reticle.
                if (target != null)
                {
                    target.RemovePositionListener(TargetPositionChanged);
                    target.RemoveDisposeListener(TargetDisposed);
                }
                else if (value != null)
                {
                    // Registers only when going from no target to one; switching between two
                    // targets keeps the existing registration.
                    GameEnvironment.GetInstance().Add(this, new GameAttribute<TeamId>() { Value = TeamId.TEAM_NEUTRAL }, UpdateType.AFTER);
                }

                target = value;

                if (target != null)
                {
                    target.AddPositionListener(TargetPositionChanged);
                    // Snaps at once, since the position listener fires only on later moves.
                    SetPosition(target.GetPosition());
                    target.AddDisposeListener(TargetDisposed);
                }
                else
                {
                    GameEnvironment.GetInstance().Remove(this, new GameAttribute<TeamId>() { Value = TeamId.TEAM_NEUTRAL }, UpdateType.AFTER);
                    target = null;
                }
            }
        }

        public void TargetPositionChanged(Vector2 oldValue, Vector2 newValue)
        {
            SetPosition(newValue);
        }

        public void TargetDisposed(EngineComponent ec)
        {
            // On disposal the reticle leaves the environment and stops following the target.
            GameEnvironment.GetInstance().Remove(this, new GameAttribute<TeamId>() { Value = TeamId.TEAM_NEUTRAL }, UpdateType.AFTER);
            target.RemovePositionListener(TargetPositionChanged);
            target = null;
        }
    }
}
