/*
 * Builds one table of upgrade price and description entries per upgradable projectile from arrays
 * filled in the inspector. Start keeps the object alive across scene loads and then fills
 * upgradesInfos through initDico, so the table is null until Start has run. For each projectile,
 * the prices array fixes how many entries it gets, and the description array with the same prefix
 * is read at the same indices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;		// for using the Dictionary type

public class UpgradeManager : MonoBehaviour {

    /// <summary>
    /// Entries are value types, so initDico writes each one in place through its array index;
    /// tutoBaseName is never set there and stays null.
    /// </summary>
    public struct UpgradeInfos
    {
        public int basePrice;                       // The basic price of the new upgrade
        public string tutoBaseName;                 // base name of the tutorial object to attach to the tuto system
        public string description;                  // String written in the texture beneath the upgraded projectile
    };

    /// Number of upgrades/level possible per projectiles.
    /// Also allow to adjust the upgrade price.
    public int[] EyeUpgradePrices;
    /// <summary>
    /// The length of each prices array sets the number of upgrade levels for its projectile;
    /// Colonne and Lanceur map to Upgradables.Colonne and Upgradables.Lanceur.
    /// </summary>
    public int[] BrainUpgradePrices;
    public int[] CageUpgradePrices;
    public int[] ColonneUpgradePrices;
    public int[] ScarecrowUpgradePrices;
    public int[] LanceurUpgradePrices;
    public int[] SkullUpgradePrices;
    public int[] StomachUpgradePrices;

    // description that appears in the texture
    public string[] EyeUpgradeDescription;
    /// <summary>
    /// Each description array must be at least as long as its prices array, or initDico throws
    /// IndexOutOfRangeException; extra descriptions are ignored.
    /// </summary>
    public string[] BrainUpgradeDescription;
    public string[] CageUpgradeDescription;
    public string[] ColonneUpgradeDescription;
    public string[] ScarecrowUpgradeDescription;
    public string[] LanceurUpgradeDescription;
    public string[] SkullUpgradeDescription;
    public string[] StomachUpgradeDescription;
    
    //to initialize the upgrades
    public IDictionary<Upgradables, UpgradeInfos[]> upgradesInfos;
    
	// Use this for initialization
	public void Start () 
	{
        // The object survives scene changes, so the table built below stays available in later
        // scenes.
        DontDestroyOnLoad(gameObject);
        initDico();
	}

    private void initDico()
    {
        // A fresh dictionary is created on each call, and Add throws on a repeated key, so each
        // Upgradables value is added exactly once below.
        upgradesInfos = new Dictionary<Upgradables, UpgradeInfos[]>();
         UpgradeInfos[] BrainUpgradeInfos = new UpgradeInfos[BrainUpgradePrices.Length];

        // Example: prices {100, 250} with descriptions {"A", "B"} give two entries, index 0
        // holding 100 and "A" and index 1 holding 250 and "B".
        for (int index = 0; index < BrainUpgradePrices.Length; index++)
        {
            BrainUpgradeInfos[index].basePrice = BrainUpgradePrices[index];
            BrainUpgradeInfos[index].description = BrainUpgradeDescription[index];
        }
        // Projectiles are added in the order Brain, Cage, Colonne, Eye, Lanceur, Scarecrow, Skull,
        // Stomach; lookups go by key, so the order has no effect.
        upgradesInfos.Add(Upgradables.Brain, BrainUpgradeInfos);
        
        UpgradeInfos[] CageUpgradeInfos = new UpgradeInfos[CageUpgradePrices.Length];

        for (int index = 0; index < CageUpgradePrices.Length; index++)
        {
            CageUpgradeInfos[index].basePrice = CageUpgradePrices[index];
            CageUpgradeInfos[index].description = CageUpgradeDescription[index];
        }
        upgradesInfos.Add(Upgradables.Cage, CageUpgradeInfos);

        UpgradeInfos[] ColonneUpgradeInfos = new UpgradeInfos[ColonneUpgradePrices.Length];

        for (int index = 0; index < ColonneUpgradePrices.Length; index++)
        {
            ColonneUpgradeInfos[index].basePrice = ColonneUpgradePrices[index];
            ColonneUpgradeInfos[index].description = ColonneUpgradeDescription[index];
        }
        upgradesInfos.Add(Upgradables.Colonne, ColonneUpgradeInfos);

        UpgradeInfos[] EyeUpgradeInfos = new UpgradeInfos[EyeUpgradePrices.Length];

        for (int index = 0; index < EyeUpgradePrices.Length; index++)
        {
            EyeUpgradeInfos[index].basePrice = EyeUpgradePrices[index];
            EyeUpgradeInfos[index].description = EyeUpgradeDescription[index];
        }
        upgradesInfos.Add(Upgradables.Eye, EyeUpgradeInfos);

        UpgradeInfos[] LanceurUpgradeInfos = new UpgradeInfos[LanceurUpgradePrices.Length];

        for (int index = 0; index < LanceurUpgradePrices.Length; index++)
        {
            LanceurUpgradeInfos[index].basePrice = LanceurUpgradePrices[index];
            LanceurUpgradeInfos[index].description = LanceurUpgradeDescription[index];
        }
        upgradesInfos.Add(Upgradables.Lanceur, LanceurUpgradeInfos);
        
        UpgradeInfos[] ScarecrowUpgradeInfos = new UpgradeInfos[ScarecrowUpgradePrices.Length];

        for (int index = 0; index < ScarecrowUpgradePrices.Length; index++)
        {
            ScarecrowUpgradeInfos[index].basePrice = ScarecrowUpgradePrices[index];
            ScarecrowUpgradeInfos[index].description = ScarecrowUpgradeDescription[index];
        }
        upgradesInfos.Add(Upgradables.Scarecrow, ScarecrowUpgradeInfos);

        UpgradeInfos[] SkullUpgradeInfos = new UpgradeInfos[SkullUpgradePrices.Length];

        for (int index = 0; index < SkullUpgradePrices.Length; index++)
        {
            SkullUpgradeInfos[index].basePrice = SkullUpgradePrices[index];
            SkullUpgradeInfos[index].description = SkullUpgradeDescription[index];
        }
        upgradesInfos.Add(Upgradables.Skull, SkullUpgradeInfos);

        UpgradeInfos[] StomachUpgradeInfos = new UpgradeInfos[StomachUpgradePrices.Length];

        for (int index = 0; index < StomachUpgradePrices.Length; index++)
        {
            StomachUpgradeInfos[index].basePrice = StomachUpgradePrices[index];
            StomachUpgradeInfos[index].description = StomachUpgradeDescription[index];
        }
        upgradesInfos.Add(Upgradables.Stomach, StomachUpgradeInfos);
    }
}
