/// <summary>
/// Marks whose shots a Firing gun fires; PlayerGun uses UserPlayer and RobberGun uses RobberPlayer.
/// </summary>
public enum FirePlayer { UserPlayer, RobberPlayer }
