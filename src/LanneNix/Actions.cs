/*
 * Declares the delegate types the game uses as callback and event signatures: change notifications
 * carrying old and new values, getters for time, position and speed, projectile and rocket
 * factories, and no-argument signals. IntChanged sits in LanneNix.Screens, and every other
 * delegate here sits in LanneNix.
 */
using Microsoft.Xna.Framework;
using LanneNix.Screens;

namespace LanneNix
{
    public delegate void Update(GameTime gt);
    public delegate void DisposeEvent(EngineComponent ec);
    public delegate void WeaponChange(Weapon w);
    public delegate GameTime GetGameTime();
    public delegate Vector2 GetPosition();
    public delegate float GetSpeed();
    
    public delegate void AddToWorkQueue(WorkRequest wr);
    public delegate void TeamOrderChange(TeamOrder to);
    public delegate Projectile CreateProjectile(Vector2 position, TeamId tid, GameMapComponent gmc);
    public delegate Projectile CreateRocket(Vector2 position, TeamId tid, GameMapComponent gmc);
    public delegate void PositionChanged(Vector2 oldValue, Vector2 newValue);
    public delegate void ChargeCountChange(int chargeCount);
    public delegate void WorkCompleteCallback();
    public delegate bool VerifyWeightChange(GameMapComponent gmc);
    public delegate void BoolChanged(bool oldValue, bool newValue);
    public delegate void FloatChanged(float oldValue, float newValue);
    /// <summary>
    /// Generic form of the typed change delegates above, for a value of any type T.
    /// </summary>
    public delegate void ObjectChanged<T> (T oldValue, T newValue);
    public delegate void WakeUp();
}

namespace LanneNix.Screens
{
    public delegate void IntChanged(int oldValue, int newValue);
}
