/// <summary>
/// Names the game's sound cues, grouped by the existing comments into voice, zone, death, ambient
/// and pool sections.
/// </summary>
public enum soundsType {
  // voice
  skullSelect,
  spineSelect,
  eyeSelect,
  scarecrowSelect,
  stomachSelect,
  thoraxSelect,
  explosion,
  stretchLauncher,
  launchProjectile,
  positiveFBK1,
  positiveFBK2,
  // zone
  eyeZone,
  eyeImpact,
  infectionZone,
  stomachImpact,
  // die
  deathDrowningPeon,
  deathDrowningZombie,
  deathFallZombie,
  deathFireZombie,
  // ambiant
  fire,
  timer,
  zombieToHuman,
  /// <summary>
  /// Three moan variants differ only by their trailing number.
  /// </summary>
  zombieMoan1,
  zombieMoan2,
  zombieMoan3,
  hammerHit,
  sheriffGun, // Scarecrow
  victory,
  failure,
  click,
  clickConfirm, // same confirmation sounds than scarecrow
  // pool
  music
}
