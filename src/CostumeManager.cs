/*
 * Keeps three costume slots and raises an event when each one changes: the active costume the
 * player chose, the selected one, and the costume actually worn. The active choice is saved by
 * array index in PlayerPrefs, and null means random. Start loads prices from the shop CSV,
 * restores the saved choice and works out the worn costume; in random mode a new unlocked costume
 * is picked at every game start.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class CostumeManager : MonoBehaviour
{
  public static CostumeManager instance;
  public Costume[] costumes;
  private bool randomCostume = false;
  private Costume _costume; // Save, don't access directly
  private Costume _activeCostume; // Save, don't access directly
  private Costume _selectedCostume; // Save, don't access directly

  public delegate void OnCostumeChangedHandler(Costume costume);
  public static event OnCostumeChangedHandler OnActiveCostumeChanged;
  public static event OnCostumeChangedHandler OnSelectedCostumeChanged;
  public static event OnCostumeChangedHandler OnCostumeChanged;
  public TextAsset shopItemsCSV;

  void Awake()
  {
    instance = this;
  }

  void Start()
  {
    GameManager.OnGameStart += new GameManager.OnGameStartHandler(OnGameStart);
    InitCosts();
    
    Costume costume = null;
    int costumeIndex = PlayerPrefs.GetInt("costume", 0);
    // An out-of-range index, such as the -1 saved when the active costume is null, yields null and
    // so random mode.
    if (costumeIndex >= 0 && costumeIndex < costumes.Length) {
      costume = costumes[costumeIndex];
    }
    SetActivateCostume(costume);
    SetSelectedCostume(costume);
    // Needed because SetActivateCostume(null) on a fresh instance changes nothing, so it never
    // reaches its own UpdateCostume call.
    UpdateCostume();
  }

  void Update()
  {
  }

  void OnDestroy()
  {
    GameManager.OnGameStart -= new GameManager.OnGameStartHandler(OnGameStart);
  }

  private void UpdateCostume()
  {
    if (IsRandomCostume()) {
      Costume costume = GetRandomUnlockedCostume();
      SetCostume(costume);
    }
    else {
      SetCostume(_activeCostume);
    }
  }

  private void InitCosts()
  {
    List<Dictionary<string, object>> shopItems = ParseCSV.parse(shopItemsCSV.text);
    for (int i = 0; i < shopItems.Count; i++) {
      Dictionary<string, object> item = shopItems[i];
      string itemType = (string)item["type"];
      if (itemType != "Costume")
        continue;

      InventoryItem.Item itemId = EnumHelper.ParseEnum<InventoryItem.Item>((string)item["id"]);
      Costume costume = GetCostumeByInventoryItem(itemId);
      if (costume == null) {
        Debug.LogError("CostumeManager: Unable to find costume for " + itemId);
        continue;
      }

      string costCol = "cost";
      if (GameManager.isFreemium) {
        costCol = "cost_freemium";
      }
      // Thousands separators are stripped before parsing, so "1,500" becomes 1500; a non-numeric
      // cell makes int.Parse throw.
      costume.Cost = int.Parse(((string)item[costCol]).Replace(",", string.Empty));
      costume.RequiredItem = EnumHelper.ParseEnum<InventoryItem.Item>((string)item["unlocked_with"]);
    }
  }

  private Costume GetCostumeByInventoryItem(InventoryItem.Item inventoryItem)
  {
    Costume costumeFound = null;
    for (int i = 0; i < costumes.Length; i++) {
      if (costumes[i].inventoryItem == inventoryItem) {
        costumeFound = costumes[i];
        break;
      }
    }
    return costumeFound;
  }

  private void OnGameStart(bool isRestart)
  {
    UpdateCostume();
  }

  public Costume GetRandomUnlockedCostume()
  {
    List<Costume> unlockedCostumes = new List<Costume>();
    for (int i = 0; i < costumes.Length; i++) {
      if (costumes[i].IsUnlocked()) {
        unlockedCostumes.Add(costumes[i]);
      }
    }
    // At least one costume must be unlocked; with none, Range(0, 0) returns 0 and indexing the
    // empty list throws.
    return unlockedCostumes[UnityEngine.Random.Range(0, unlockedCostumes.Count)];
  }

  public Costume GetCostume()
  {
    return _costume;
  }

  /// <summary>
  /// The event fires only on a real change, so setting the same costume twice notifies once.
  /// </summary>
  public void SetCostume(Costume costume)
  {
    if (_costume != costume) {
      _costume = costume;
      if (OnCostumeChanged != null) {
        OnCostumeChanged(costume);
      }
    }
  }

  public Costume GetActiveCostume()
  {
    return _activeCostume;
  }

  public void SetActivateCostume(Costume costume)
  {
    if (_activeCostume != costume) {
      _activeCostume = costume;
      if (OnActiveCostumeChanged != null) {
        OnActiveCostumeChanged(costume);
      }
      // Array.IndexOf gives -1 for null or for a costume not in the array, and Start later reads
      // that back as random mode.
      int costumeIndex = Array.IndexOf(costumes, costume);
      PlayerPrefs.SetInt("costume", costumeIndex);
      PlayerPrefs.Save();
      UpdateCostume();
    }
  }

  public Costume GetSelectedCostume()
  {
    return _selectedCostume;
  }

  public void SetSelectedCostume(Costume costume)
  {
    if (_selectedCostume != costume) {
      _selectedCostume = costume;
      if (OnSelectedCostumeChanged != null) {
        OnSelectedCostumeChanged(costume);
      }
    }
  }

  /// <summary>
  /// A null active costume means the worn costume is randomised at each game start.
  /// </summary>
  public bool IsRandomCostume()
  {
    return _activeCostume == null;
  }

}
