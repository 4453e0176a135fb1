using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Player progress stored in PlayerPrefs under keys such as "Level{i}Score1" and "Pack{i}Locked".
/// </summary>
public class PlayerData
{
    #region State variables
    /// <summary>
    /// Top three scores, score1 highest; UpdateLevelsScores keeps them in that order.
    /// </summary>
    public struct LevelScores
    {
        public int score1;
        public int score2;
        public int score3; 
    }

    public enum LockState
    {
        Locked = 0,
        Open = 1,
    }

    // xxxStates[x] contains informations on lock state and seems the best, who determines the lock state of the given object.
    // Default value for the first level
    public LockState[] levelsStates;
    public LockState[] packsStates;

    // One LevelScores per level for every level
    public LevelScores[] levelsScores;

    // Level details, representing the number of stars given
    public int[] levelStars;

    // Holds the number of zombies alive at the end of the best score each level
    public int[] levelZombies;


    // Holds the current level of all upgrades
    public IDictionary<Upgradables, int[]> projectilesLevels;

    // Options state
    private bool musicEnabled;
    public bool MusicEnabled
    {
        get { return musicEnabled; }
        // Setting this also pushes the value to the sound manager, which must exist when data is
        // loaded.
        set
        {
            musicEnabled = value;
            GameManager.GetSoundManager().MusicEnabled = value;
        }
    }
    private bool soundEnabled;
    public bool SoundEnabled
    {
        get { return soundEnabled; }
        set
        {
            soundEnabled = value;
            GameManager.GetSoundManager().SoundEnabled = value;
        }
    }

    // Load all the datas from the saved infos
    public void loadPackDatas(LevelPack _pack)
    {
        // Arrays are sized from the given pack, but keys use the index within the pack only, so
        // packs share the same level keys.
        levelsStates = new LockState[_pack.levels.Count];
        levelsScores = new LevelScores[_pack.levels.Count];
        levelStars = new int[_pack.levels.Count];
        levelZombies = new int[_pack.levels.Count];


        // Load the unlocked parrameters for each level
        for (int i = 0; i < _pack.levels.Count; i++)
        {
            // First level always unlocked
            if (i == 0)
                // Level 1 is unlocked at start
                this.levelsStates[0] = LockState.Open;
            else
                //Other levels are unlocked if in saved datas
                this.levelsStates[i] = PlayerPrefs.GetInt("Level" + i + "Locked", 1) == 1 ? LockState.Locked : LockState.Open;

            // Load scores and stars for each level
            this.levelsScores[i].score1 = PlayerPrefs.GetInt("Level" + i + "Score1", 0);
            this.levelsScores[i].score2 = PlayerPrefs.GetInt("Level" + i + "Score2", 0);
            this.levelsScores[i].score3 = PlayerPrefs.GetInt("Level" + i + "Score3", 0);

            this.levelStars[i] = PlayerPrefs.GetInt("Level" + i + "Stars", 0);
            this.levelZombies[i] = PlayerPrefs.GetInt("Level" + i + "Zombies", 0);

        }

        // Load Upgrades

        projectilesLevels = new Dictionary<Upgradables, int[]>();
        // For each projectiles
        foreach (Upgradables projo in System.Enum.GetValues(typeof(Upgradables)))
        {
            // Three upgrade slots per projectile; keys are the enum name followed by the slot,
            // like "Brain0".
            int[] projoLevels = new int[3];
            // For each different upgrades of these projectiles
            for (int i = 0; i < 3; i++)
            {
                // Get the good level of the upgrades (0 if null)
                projoLevels[i] = PlayerPrefs.GetInt(projo + "" + i, 0);
            }
            projectilesLevels.Add(projo, projoLevels);
        }

        // Load the unlocked parrameters for each pack
        this.packsStates = new LockState[9];
        this.packsStates[0] = LockState.Open;
        for (int i = 1; i < 9; i++)
        {
            //Other packs are unlocked if in saved datas
            this.packsStates[i] = PlayerPrefs.GetInt("Pack" + i + "Locked", 1) == 1 ? LockState.Locked : LockState.Open;
        }

        // Load options
        MusicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
        SoundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
    }

    public void saveLevelDatas(int _levelIndex)
    {
        // Save the unlocked parrameters, scores and stars of the given level id
        string levelNameLocked = "Level" + _levelIndex + "Locked";
        // Stored as 1 for locked and 0 for open, the reverse of the LockState values.
        PlayerPrefs.SetInt(levelNameLocked, (levelsStates[_levelIndex] == LockState.Locked) ? 1 : 0);
        PlayerPrefs.SetInt("Level" + _levelIndex + "Score1", levelsScores[_levelIndex].score1);
        PlayerPrefs.SetInt("Level" + _levelIndex + "Score2", levelsScores[_levelIndex].score2);
        PlayerPrefs.SetInt("Level" + _levelIndex + "Score3", levelsScores[_levelIndex].score3);
        PlayerPrefs.SetInt("Level" + _levelIndex + "Stars", levelStars[_levelIndex]);
        PlayerPrefs.SetInt("Level" + _levelIndex + "Zombies", levelZombies[_levelIndex]);


        // Save Upgrades
        // For each projectiles
        foreach (Upgradables projo in System.Enum.GetValues(typeof(Upgradables)))
        {
            // For each different upgrades of these projectiles
            for (int i = 0; i < 3; i++)
            {
                // Save the level of the upgrade
                PlayerPrefs.SetInt(projo + "" + i, projectilesLevels[projo][i]);
            }
        }

        // Save the unlocked parrameters for each pack
        // There are 9 packs, pack 0 is always open
        for (int i = 1; i < 9; i++)
        {
            string packName = "Pack" + i + "Locked";
            PlayerPrefs.SetInt(packName, (packsStates[i] == LockState.Locked) ? 1 : 0);
        }

        // Save options
        PlayerPrefs.SetInt("MusicEnabled", MusicEnabled ? 1 : 0);
        PlayerPrefs.SetInt("SoundEnabled", SoundEnabled ? 1 : 0);
        // Writes all levels' shared data plus this level to disk; saving is done only through this
        // method.
        PlayerPrefs.Save();
    }


    #endregion


    #region State controllers
    public void UnlockLevel(int _index)
    {
        this.levelsStates[_index] = LockState.Open;
        // Unlocks new packages if necessary
        int _pack = GameManager.GetGameInstance().packsIds[_index];
        if (this.packsStates[_pack] == LockState.Locked)
            this.UnlockPackage(_pack);

        saveLevelDatas(_index);
    }

    public void UpdateLevelsScores(int _levelIndex, int _score, int _starsNumber, int _zombieNumber)
    {
        LevelScores _levelScores = levelsScores[_levelIndex];
        // Scores below the third best are dropped without saving.
        if (_score < _levelScores.score3)
            return;

        // Only a new best score updates the stars; ties with score1 fall to the lower slots.
        if (_score > _levelScores.score1)
        {
            levelsScores[_levelIndex].score3 = _levelScores.score2;
            levelsScores[_levelIndex].score2 = _levelScores.score1;
            levelsScores[_levelIndex].score1 = _score;
            levelStars[_levelIndex] = _starsNumber;
        }
        else if (_score > _levelScores.score2)
        {
            levelsScores[_levelIndex].score3 = _levelScores.score2;
            levelsScores[_levelIndex].score2 = _score;
        }
        else
            levelsScores[_levelIndex].score3 = _score;

        // Zombie count keeps its maximum independently of which score slot was updated.
        if (levelZombies[_levelIndex] < _zombieNumber)
            levelZombies[_levelIndex] = _zombieNumber;
        saveLevelDatas(_levelIndex);
    }

    public void UnlockPackage(int _index)
    {
        packsStates[_index] = LockState.Open;
    }

    #endregion
}
