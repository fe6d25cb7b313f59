/*
 * Runs one shop list of variants for one ItemType, such as Armor or Bots. Ownership and the
 * equipped state are stored in preferences under keys built from ItemType and the list index.
 * RefreshAllItems runs on Awake and every 0.3 s; it reads prices and stats from the remote config
 * JSON only on its first pass, then redraws the labels, currency icons and status markers.
 * SelectItem equips an owned item or opens its purchase window. BuyItem spends silver or gold,
 * then equips. EquipItem marks exactly one index as equipped, informs BotSelector for bots, and
 * refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemsShop : MonoBehaviour
{

    /// <summary>
    /// Holds the Inspector references and state for one list entry. Price, SilverPrice and the stat
    /// texts are overwritten from config on the first refresh.
    /// </summary>
    [System.Serializable]
    public class Variant
    {
        public int Price;
        /// <summary>
        /// When in-app purchases are disabled, this replaces Price and is paid in silver.
        /// </summary>
        public int PaidPrice;
		public bool SilverPrice;
        public GameObject EquipedImage;
		public string Name;

        public Text PriceText;
        public Text PriceTextInSelect;
        public Text NameText;
		public Text NameTextInSelect;

        public GameObject SelectedWindow;

        public Image PriceImage;
        public Image PriceImageInSelect;

        public GameObject ItemObject;

		/// <summary>
		/// Both flags are reloaded from preferences on every refresh, so changes made elsewhere
		/// show within 0.3 s.
		/// </summary>
		public bool Opened;
		public bool Eqiped;

		public Text ArmorStats;
		public Text WeaponStats;
		public Text WeightStats;
    }


    // text colors for buy or equipe
    public Color32 BuyStatusColor;
    public Color32 EquipStatusColor;


    // data
    public string ItemType = "Armor";
    /// <summary>
    /// The list index is the number used in preference keys and passed to SelectItem, BuyItem and
    /// EquipItem, so reordering entries changes which saved item each one maps to.
    /// </summary>
    public List<Variant> Items = new List<Variant>();

	// money icons
	public Sprite Gold;
	public Sprite Silver;

	/// <summary>
	/// Set after the first full pass, so the config JSON is read only once per object; later config
	/// changes are not picked up.
	/// </summary>
	bool configLoaded;
    void Awake()
    {
        // Item 0 of each type is free. On the first run the key ItemOpenedArmor0, for Armor, is
        // set, and EquipItem then performs the first refresh.
        if (!PlayerPrefsHelper.HasKey("ItemOpened" + ItemType + 0))
        {
            PlayerPrefsHelper.SetBool("ItemOpened" + ItemType + 0, true);
            EquipItem(0);
        }
        else
        {

			RefreshAllItems ();
        }
    }

    void OnEnable()
    {
        
    }

    void Start()
    {
		// Keeps redrawing so that purchases and equips made elsewhere appear.
		InvokeRepeating("RefreshAllItems", 0.1f, 0.3f);
    }
		

    void Update()
    {

    }

    void RefreshAllItems()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            Variant item = Items[i];

			if (!configLoaded) {
				// Config keys join the variant Name with a suffix, so a Name X reads XGoldPrice,
				// XPrice and Xstat. A GoldPrice of false means a silver price.
				item.SilverPrice = !SimpleJSON.JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop")) [Items [i].Name + "GoldPrice"].AsBool;
				item.Price = SimpleJSON.JSON.Parse (GCCconfigsHandler.GetParamConfigToString (ItemType + "Shop")) [Items [i].Name + "Price"].AsInt;
                // Bots derive three numbers from one stat: stat 60 shows armour 60, weapon 45 and
                // weight 105. Armor uses the stat for armour and weight; other types use it for
                // weapon only.
                if (ItemType == "Bots")
                {
                    item.ArmorStats.text = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(ItemType + "Shop"))[Items[i].Name + "stat"].AsInt.ToString();
                    item.WeaponStats.text = (SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(ItemType + "Shop"))[Items[i].Name + "stat"].AsInt - 15).ToString();
                    item.WeightStats.text = (SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(ItemType + "Shop"))[Items[i].Name + "stat"].AsInt + 45).ToString();
                }
                else if (ItemType == "Armor")
                {
                    item.ArmorStats.text = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(ItemType + "Shop"))[Items[i].Name + "stat"].AsInt.ToString();
                    item.WeaponStats.text = "0";
                    item.WeightStats.text = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(ItemType + "Shop"))[Items[i].Name + "stat"].AsInt.ToString();
                }
                else
                {
                    item.ArmorStats.text = "0";
                    item.WeaponStats.text = SimpleJSON.JSON.Parse(GCCconfigsHandler.GetParamConfigToString(ItemType + "Shop"))[Items[i].Name + "stat"].AsInt.ToString();
                    item.WeightStats.text = "0";
                }
			}
			// Checked on every pass, after the config, so with purchases disabled every item costs
			// PaidPrice in silver.
			if (UnityIAPShop.Instance.disableInAppPurchase) {
				item.Price = item.PaidPrice;
				item.SilverPrice = true;
			}
            item.PriceText.text = item.Price.ToString();
            item.PriceTextInSelect.text = item.Price.ToString();
            item.NameText.text = item.Name;
			item.NameTextInSelect.text = item.Name;

			item.Opened = PlayerPrefsHelper.GetBool("ItemOpened" + ItemType + i);
			item.Eqiped = PlayerPrefsHelper.GetBool("ItemEquiped" + ItemType + i);

            // For types other than Bots, only the equipped variant's object is shown; bots have no
            // object toggled here.
            if (ItemType != "Bots")
            {
                if (item.Eqiped)
                {
                    item.ItemObject.SetActive(true);
                }
                else
                {
                    item.ItemObject.SetActive(false);
                }
            }
			if (item.SilverPrice) {
				item.PriceImage.sprite = Silver;
				item.PriceImageInSelect.sprite = Silver;
			} else {
				item.PriceImage.sprite = Gold;
				item.PriceImageInSelect.sprite = Gold;
			}


            
            
            // Owned or equipped items hide their price and show the status image, coloured
            // EquipStatusColor when equipped and BuyStatusColor when only owned.
            if (item.Opened || item.Eqiped)
            {
                item.EquipedImage.SetActive(true);
                item.PriceImage.gameObject.SetActive(false);
                item.PriceText.gameObject.SetActive(false);

                if (item.Eqiped)
                {
                    item.EquipedImage.GetComponent<Image>().color = EquipStatusColor;
                }
                else
                {
                    item.EquipedImage.GetComponent<Image>().color = BuyStatusColor;
                }
            }
            else
            {
                item.EquipedImage.SetActive(false);
            }
        }
		configLoaded = true;
    }

    /// <summary>
    /// Hides every purchase window except the selected one, so at most one stays open.
    /// </summary>
    void ResetSelectedWindow(int selectedItem)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (selectedItem != i)
            {
                Items[i].SelectedWindow.SetActive(false);
            }
        }
    }

    public void SelectItem(int number)
    {
        Variant item = Items[number];
        if (item.Opened)
        {
            EquipItem(number);
        }
        else
        {
            item.SelectedWindow.SetActive(true);
            ResetSelectedWindow(number);
        }
    }

    /// <summary>
    /// Ownership is saved before EquipItem, so the refresh inside it already shows the item as
    /// owned. The price is then deducted by passing a negative amount: with 100 silver and a price
    /// of 80, 20 remains. Too little of the matching currency opens MenuController's in-app page
    /// instead.
    /// </summary>
    public void BuyItem(int number)
    {
        Variant item = Items[number];


		if (item.SilverPrice) {
			if (GlobalStats.Instance.Silver >= item.Price) {
				PlayerPrefsHelper.SetBool ("ItemOpened" + ItemType + number, true);
				EquipItem (number);
				GlobalStats.Instance.GetSilver (-Items [number].Price);
			} else {
				MenuController.Instance.OnInappButtonClick ();
			}
		} else {
			if (GlobalStats.Instance.Gold >= item.Price) {
				PlayerPrefsHelper.SetBool ("ItemOpened" + ItemType + number, true);
				EquipItem (number);
				GlobalStats.Instance.GetGold(-Items [number].Price);
			} else {
				MenuController.Instance.OnInappButtonClick ();
			}
		}
    }

    /// <summary>
    /// Writes ItemEquiped for every index, true only for number, so exactly one item is equipped
    /// and all purchase windows close. The index is also stored under a key with ItemType repeated,
    /// such as EquipedArmorArmor.
    /// </summary>
    void EquipItem(int number)
    {
        if (ItemType == "Bots")
        {
            if (BotSelector.Instance != null)
            {
                BotSelector.Instance.SetBot(number);
            }
        }
        for (int i = 0; i < Items.Count; i++)
        {
            Items[i].SelectedWindow.SetActive(false);
            PlayerPrefsHelper.SetBool("ItemEquiped" + ItemType + i, number == i);
        }
		PlayerPrefsHelper.SetInt("Equiped" + ItemType + ItemType, number);
		RefreshAllItems ();
    }
}
