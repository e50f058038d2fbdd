/*
 * Represents the player-controlled unit on the game map. Initialize builds the weapon set and
 * hands a WorkEventPlayerControl to the behavior; each time that work completes, WakeUp carries
 * out the fire, weapon-change and move orders gathered in it and re-arms the same work event. Only
 * the weapon at currentWeaponIndex is kept in the environment, and registered listeners hear of
 * every switch. Influence changes give a timed gamepad rumble: a drop drives the left motor, a
 * rise drives the right one. Each motor has its own stack of levels, and the scheduled
 * UpdateVibration callbacks unwind those stacks.
 */
namespace LanneNix
{
  using System.Collections.Generic;
  using System.Linq;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;
  using LanneNix.Screens;

  public class Player : GameMapComponent
  {
    public PlayerAttributes PlayerAttributes
    {
      get
      {
        return (PlayerAttributes)this.Attributes;
      }
    }

    /// <summary>
    /// Index of the weapon now added to the environment. WakeUp copies it from
    /// playerControl.CurrentWeaponIndex only when a weapon-change order arrives, so it can lag
    /// behind the control's index until then.
    /// </summary>
    private int currentWeaponIndex;

    public Weapon[] Weapons { get; set; }

    public TargetReticle TargetReticle { get; set; }

    private List<WeaponChange> weaponChangeListeners;

    private WorkEventPlayerControl playerControl;

    private WorkCompleteCallback playerControlComplete;

    /// <summary>
    /// The top of each stack is the level that motor should run at now. Every successful pulse
    /// pushes 1, and its scheduled callback pops it again, so overlapping pulses keep the motor at
    /// full power until the last one expires.
    /// </summary>
    private Stack<float> vibrationChangesLeft;

    private Stack<float> vibrationChangesRight;

    private WakeUp updateVibrationLeft;

    private WakeUp updateVibrationRight;

    public Player()
    {
      this.attributes = new PlayerAttributes();
      this.vibrationChangesLeft = new Stack<float>();
      // The 0 pushed here forms a resting level at the bottom of the stack, so Peek always has
      // something to return when no pulse is active.
      this.vibrationChangesLeft.Push(0f);
      this.vibrationChangesRight = new Stack<float>();
      this.vibrationChangesRight.Push(0f);
      // Method groups are turned into delegates once here, so the same instances are passed to
      // SetWorkEvent and Sleep on every call.
      this.playerControlComplete = this.WakeUp;
      this.updateVibrationLeft = this.UpdateVibrationLeft;
      this.updateVibrationRight = this.UpdateVibrationRight;
    }

    public override void Initialize(EngineComponentAttributes a)
    {
      base.Initialize(a);
      // The listener list is created here, so AddWeaponChangeListener only works after Initialize,
      // and calling Initialize again drops earlier listeners.
      this.weaponChangeListeners = new List<WeaponChange>();
      WeaponAttributes[] weaponAttributes = this.PlayerAttributes.WeaponAttributes.Value;
      this.Weapons = new Weapon[weaponAttributes.Count<WeaponAttributes>()];
      int i;
      for (i = 0; i < Weapons.Count<Weapon>(); i++)
      {
        this.Weapons[i] = GameEnvironment.Instance.Factory.CreateWeapon(weaponAttributes[i]);
        this.Weapons[i].Owner = this;
      }
      // After the loop i equals the weapon count, so the player starts on the last weapon. With
      // three weapons the index is 2; with none it would be -1.
      this.currentWeaponIndex = i - 1;
      this.playerControl = new WorkEventPlayerControl();
      this.playerControl.CurrentWeaponIndex = this.currentWeaponIndex;
      this.playerControl.Player = this;
      // Control passes to the behavior: when playerControl finishes, playerControlComplete, which
      // is WakeUp, is called.
      this.Behavior.SetWorkEvent(this.playerControl, this.playerControlComplete);
    }

    public override void AddToEnvironment()
    {
      base.AddToEnvironment();

      Weapons[currentWeaponIndex].AddToEnvironment();
      foreach (WeaponChange wc in this.weaponChangeListeners)
      {
        // Listeners are told about the weapon at the control's index, which matches
        // currentWeaponIndex right after Initialize.
        wc.Invoke(Weapons[playerControl.CurrentWeaponIndex]);
      }
    }

    public override void RemoveFromEnvironment()
    {
      base.RemoveFromEnvironment();
      // Only the active weapon was added to the environment, so it is the only one removed here.
      Weapons[currentWeaponIndex].RemoveFromEnvironment();
    }

    public void AddWeaponChangeListener(WeaponChange wc)
    {
      this.weaponChangeListeners.Add(wc);
    }

    public void RemoveWeaponChangeListener(WeaponChange wc)
    {
      this.weaponChangeListeners.Remove(wc);
    }

    public override void InfluenceChange(float oldValue, float newValue)
    {
      base.InfluenceChange(oldValue, newValue);
      if (oldValue != newValue)
      {
        // A fall in influence pulses the left motor at full strength; a rise pulses the right one.
        // The other motor keeps whatever level its own stack holds.
        if (oldValue > newValue)
        {
          // SetVibration reports whether the pad accepted the request. The level is pushed and its
          // reset scheduled only on success, so a failed pulse leaves no entry on the stack to
          // unwind.
          if (GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, 1.0f, this.vibrationChangesRight.Peek()))
          {
            this.vibrationChangesLeft.Push(1f);
            // After 200 units of sleep time UpdateVibrationLeft pops this pulse's entry. For
            // example, two drops in quick succession push [0,1,1]; the first wake leaves [0,1], so
            // the motor stays at 1, and the second leaves [0], so it stops.
            GameEnvironment.Instance.SleepManager.Sleep(200f, this.updateVibrationLeft);
          }
        }
        else
        {
          if (GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, this.vibrationChangesLeft.Peek(), 1.0f))
          {
            this.vibrationChangesRight.Push(1f);
            GameEnvironment.Instance.SleepManager.Sleep(200f, this.updateVibrationRight);
          }
        }
      }
    }

    public void UpdateVibrationRight()
    {
      // The entry is popped before SetVibration, so the pad is set to the next level down. If the
      // pad refuses, the entry is restored and the pop is retried after 50 units, so no entry is
      // lost.
      float front = this.vibrationChangesRight.Peek();
      this.vibrationChangesRight.Pop();
      if (!GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, this.vibrationChangesLeft.Peek(), this.vibrationChangesRight.Peek()))
      {
        this.vibrationChangesRight.Push(front);
        GameEnvironment.Instance.SleepManager.Sleep(50f, this.updateVibrationRight);
      }
    }

    public void UpdateVibrationLeft()
    {
      float front = this.vibrationChangesLeft.Peek();
      this.vibrationChangesLeft.Pop();
      if (!GamePad.SetVibration(ScreenManager.Instance.PlayerIndex, this.vibrationChangesLeft.Peek(), this.vibrationChangesRight.Peek()))
      {
        this.vibrationChangesLeft.Push(front);
        GameEnvironment.Instance.SleepManager.Sleep(50f, this.updateVibrationLeft);
      }
    }

    protected override void UpdateTextures()
    {
      // Overrides the player's weapon and projectile textures with those of the current stage. The
      // team picks the barracks list, and the weapon type picks the player texture and the
      // barracks entry to copy from.
      base.UpdateTextures();

      StageAttributes stageAttributes = GameEnvironment.Instance.GetStageAttributes();
      BarracksAttributes[] barracksAttributes;
      if (this.Attributes.TeamId.Value.Equals(TeamId.TEAM_A))
      {
        barracksAttributes = stageAttributes.TeamAAttributes.BarracksAttributes.Value;
      }
      else
      {
        barracksAttributes = stageAttributes.TeamBAttributes.BarracksAttributes.Value;
      }

      foreach (Weapon weapon in this.Weapons)
      {
        WeaponAttributes weaponAttributes = weapon.WeaponAttributes;
        WeaponType weaponType = weaponAttributes.WeaponType.Value;

        // Rifle uses barracks 0 with PlayerX1, rocket launcher uses 1 with PlayerX2, and grenade
        // launcher uses 2 with PlayerX3. A grenade launcher therefore needs at least three
        // barracks entries, and weapons of any other type keep their textures.
        if (weaponType.Equals(WeaponType.WEAPON_TYPE_RIFLE))
        {
          GruntAttributes traineeAttributes = barracksAttributes[0].TraineeAttributes;
          if (this.Attributes.TeamId.Value.Equals(TeamId.TEAM_A))
          {
            weaponAttributes.Textures[0] = stageAttributes.PlayerA1Texture;
          }
          else
          {
            weaponAttributes.Textures[0] = stageAttributes.PlayerB1Texture;
          }
          // The projectile and explosion images are copied from the trainee grunt of the matching
          // barracks, so the player's shots look like that barracks' shots.
          weaponAttributes.ProjectileAttributes.Value.Textures[0] = traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
          weaponAttributes.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
        }
        else if (weaponType.Equals(WeaponType.WEAPON_TYPE_ROCKET_LAUNCHER))
        {
          GruntAttributes traineeAttributes = barracksAttributes[1].TraineeAttributes;
          if (this.Attributes.TeamId.Value.Equals(TeamId.TEAM_A))
          {
            weaponAttributes.Textures[0] = stageAttributes.PlayerA2Texture;
          }
          else
          {
            weaponAttributes.Textures[0] = stageAttributes.PlayerB2Texture;
          }
          weaponAttributes.ProjectileAttributes.Value.Textures[0] = traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
          weaponAttributes.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
        }
        else if (weaponType.Equals(WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER))
        {
          GruntAttributes traineeAttributes = barracksAttributes[2].TraineeAttributes;
          if (this.Attributes.TeamId.Value.Equals(TeamId.TEAM_A))
          {
            weaponAttributes.Textures[0] = stageAttributes.PlayerA3Texture;
          }
          else
          {
            weaponAttributes.Textures[0] = stageAttributes.PlayerB3Texture;
          }
          weaponAttributes.ProjectileAttributes.Value.Textures[0] = traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.Textures[0];
          weaponAttributes.ProjectileAttributes.Value.ExplosionAttributes.Textures[0] = traineeAttributes.WeaponAttributes.Value.ProjectileAttributes.Value.ExplosionAttributes.Textures[0];
        }
      }
    }

    protected override bool IsAcceptableCellMate(GameMapComponent gmc)
    {
      TeamId gmcTeamId = gmc.GameMapComponentAttributes.TeamId.Value;
      // The player may share a cell with its own projectiles, and neutral components are decided
      // by the base rule. Any other component, including projectiles fired by others, is accepted
      // only when the two circles do not intersect.
      if (gmcTeamId.Equals(TeamId.TEAM_LIVE_MUNITION))
      {
        // The cast assumes every component on the live-munition team is a Projectile.
        Projectile projectile = (Projectile)gmc;
        if (projectile.Parent == this)
        {
          return true;
        }
      }
      else if (gmcTeamId.Equals(TeamId.TEAM_NEUTRAL))
      {
        return base.IsAcceptableCellMate(gmc);
      }
      return !this.IntersectsTwoCircles(gmc);
    }

    /// <summary>
    /// Runs each time the player-control work event completes. It applies the fire, weapon-change
    /// and move orders in that order, then re-arms the same event so control continues.
    /// </summary>
    public void WakeUp()
    {
      if (this.playerControl.FireOrder)
      {
        Weapon weapon = Weapons[playerControl.CurrentWeaponIndex];
        WeaponType weaponType = weapon.WeaponAttributes.WeaponType.Value;
        if (weaponType.Equals(WeaponType.WEAPON_TYPE_GRENADE_LAUNCHER))
        {
          // For the grenade launcher, the weapon's configured range is swapped for the range the
          // control chose, so the shot lands at the aimed distance. The configured range is
          // restored right after firing.
          float range = weapon.WeaponAttributes.Range;
          weapon.WeaponAttributes.Range = this.playerControl.FireRange;
          weapon.Fire(this.playerControl.FirePosition);
          weapon.WeaponAttributes.Range = range;
        }
        else
        {
          weapon.Fire(this.playerControl.FirePosition);
        }
        
      }

      if (this.playerControl.WeaponChangeOrder)
      {
        // The swap below runs even with a single weapon, in which case it removes and re-adds that
        // weapon; only the sound differs.
        if (Weapons.Count<Weapon>() > 1)
        {
          ScreenManager.Instance.SoundManager.PlayChangeWeapon();
        }
        else
        {
          ScreenManager.Instance.SoundManager.PlayUnableToChangeWeapon();
        }
        // The old weapon leaves the environment before the index moves, so only one weapon is
        // present at a time.
        this.Weapons[currentWeaponIndex].RemoveFromEnvironment();
        this.currentWeaponIndex = this.playerControl.CurrentWeaponIndex;
        this.Weapons[currentWeaponIndex].AddToEnvironment();
        foreach (WeaponChange wc in this.weaponChangeListeners)
        {
          wc.Invoke(Weapons[playerControl.CurrentWeaponIndex]);
        }

      }

      if (this.playerControl.MoveOrder)
      {
        this.SetPosition(this.playerControl.MovePosition);
      }

      // Without re-arming, the behavior would have no work event, and WakeUp would not be called
      // again.
      this.Behavior.SetWorkEvent(this.playerControl, this.playerControlComplete);

      KeyboardState ks = Keyboard.GetState();
      if (ks.IsKeyDown(Keys.P))
      {
        // Pressing P swaps the current screen for a pause screen that keeps a reference to the
        // running game.
        PauseScreen pauseScreen = new PauseScreen();
        pauseScreen.GameScreen = GameEnvironment.Instance;
        ScreenManager.Instance.CurrentScreen = pauseScreen;
      }
    }
  }
}
