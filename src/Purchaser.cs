/*
 * Sells the game's unlockable areas and seed packs through Unity IAP and grants them once the
 * store confirms a purchase. Start calls InitializePurchasing, which registers every product and
 * hands itself to UnityPurchasing.Initialize; the store then calls back OnInitialized or
 * OnInitializeFailed, which store the shared controller references and hide or show the
 * no-connection graphic. The Buy methods turn a target into a general product ID for BuyProductID,
 * and that call only proceeds once initialization has succeeded. The store then calls
 * ProcessPurchase, which validates the receipt and, by product ID, unlocks a key, rolls a random
 * seed pack or adds a fixed number of seeds. Results are saved through DataManager and shown
 * through the Nursery. Paired switch tables convert between PlantType values and product IDs, and
 * PurchaseQuantity gives the seed count for each pack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Being a MonoBehaviour lets Unity call Start when the component is in a scene, and implementing
/// IStoreListener lets this instance be passed to UnityPurchasing.Initialize as the target for
/// every store callback.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// General product IDs. They are the keys given to AddProduct and WithID and the case labels in
    /// PurchaseQuantity, PlantTypeForID, IDforPlantType and ProcessPurchase, so renaming one means
    /// every use must change with it. Switch labels require them to be constants.
    /// </summary>
    const string kApartment_ID = "apartment";
    const string kCatKey_ID = "cathouse";
    const string kAeonium_ID = "aeonium";
    const string kAgaveBlueGlow_ID = "agaveblueglow";
    const string kAgaveMacroacantha_ID = "agavemacroacantha";
    const string kAloeBlueElf_ID = "aloeblueelf";
    const string kAloeVera_ID = "aloevera";
    const string kCheiridopsisDenticulata_ID = "cheiridopsisdenticulata";
    const string kEcheveriaLola_ID = "echeverialola";
    const string kEcheveriaGlauca_ID = "echeveriaglauca";
    const string kEcheveriaRunyonii_ID = "echeveriarunyonii";
    const string kFenestrariaAurantiaca_ID = "fenestrariaaurantiaca";
    const string kHaworthiaAttenuata_ID = "haworthiaattenuata";
    const string kKalanchoeRotundifolia_ID = "kalanchoerotundifolia";
    const string kKalanchoeThrysiflora_ID = "kalanchoethrysiflora";
    const string kLithopsOpticaRubra_ID = "lithopsopticarubra";
    const string kPachyphytumFittkaui_ID = "pachyphytumfittkaui";
    const string kPachyphytumGlutinicaule_ID = "pachyphytumglutinicaule";
    const string kPachyphytumHookeri_ID = "pachyphytumhookeri";
    const string kPachyphytumOviferum_ID = "pachyphytumoviferum";
    const string kSedumMorganianum_ID = "sedummorganianum";
    const string kSedumPachyphyllum_ID = "sedumpachyphyllum";
    const string kSempervivum_ID = "sempervivum";
    const string kSenecioRowleyanus_ID = "seneciorowleyanus";
    const string kSenecioSerpens_ID = "senecioserpens";
    /// <summary>
    /// The random pack has its own branch in ProcessPurchase and never goes through PlantTypeForID.
    /// </summary>
    const string kRandom_ID = "random";

    /// <summary>
    /// Store-specific IDs given to AddProduct for each store name. They equal the general IDs
    /// except for the cheiridopsis one, which has an underscore. ProcessPurchase grants content
    /// only when a receipt's productID equals the storeSpecificId built from these, so each must
    /// match what the store reports.
    /// </summary>
    const string kApartment_Android = "apartment";
    const string kCatKey_Android = "cathouse";
    const string kAeonium_Android = "aeonium";
    const string kAgaveBlueGlow_Android = "agaveblueglow";
    const string kAgaveMacroacantha_Android = "agavemacroacantha";
    const string kAloeBlueElf_Android = "aloeblueelf";
    const string kAloeVera_Android = "aloevera";
    const string kCheiridopsisDenticulata_Android = "cheiridopsis_denticulata";
    const string kEcheveriaLola_Android = "echeverialola";
    const string kEcheveriaGlauca_Android = "echeveriaglauca";
    const string kEcheveriaRunyonii_Android = "echeveriarunyonii";
    const string kFenestrariaAurantiaca_Android = "fenestrariaaurantiaca";
    const string kHaworthiaAttenuata_Android = "haworthiaattenuata";
    const string kKalanchoeRotundifolia_Android = "kalanchoerotundifolia";
    const string kKalanchoeThrysiflora_Android = "kalanchoethrysiflora";
    const string kLithopsOpticaRubra_Android = "lithopsopticarubra";
    const string kPachyphytumFittkaui_Android = "pachyphytumfittkaui";
    const string kPachyphytumGlutinicaule_Android = "pachyphytumglutinicaule";
    const string kPachyphytumHookeri_Android = "pachyphytumhookeri";
    const string kPachyphytumOviferum_Android = "pachyphytumoviferum";
    const string kSedumMorganianum_Android = "sedummorganianum";
    const string kSedumPachyphyllum_Android = "sedumpachyphyllum";
    const string kSempervivum_Android = "sempervivum";
    const string kSenecioRowleyanus_Android = "seneciorowleyanus";
    const string kSenecioSerpens_Android = "senecioserpens";
    const string kRandom_Android = "random";

    /// <summary>
    /// These hold the same strings as the _Android set, including the underscore in the
    /// cheiridopsis ID.
    /// </summary>
    const string kApartment_iOS = "apartment";
    const string kCatKey_iOS = "cathouse";
    const string kAeonium_iOS = "aeonium";
    const string kAgaveBlueGlow_iOS = "agaveblueglow";
    const string kAgaveMacroacantha_iOS = "agavemacroacantha";
    const string kAloeBlueElf_iOS = "aloeblueelf";
    const string kAloeVera_iOS = "aloevera";
    const string kCheiridopsisDenticulata_iOS = "cheiridopsis_denticulata";
    const string kEcheveriaLola_iOS = "echeverialola";
    const string kEcheveriaGlauca_iOS = "echeveriaglauca";
    const string kEcheveriaRunyonii_iOS = "echeveriarunyonii";
    const string kFenestrariaAurantiaca_iOS = "fenestrariaaurantiaca";
    const string kHaworthiaAttenuata_iOS = "haworthiaattenuata";
    const string kKalanchoeRotundifolia_iOS = "kalanchoerotundifolia";
    const string kKalanchoeThrysiflora_iOS = "kalanchoethrysiflora";
    const string kLithopsOpticaRubra_iOS = "lithopsopticarubra";
    const string kPachyphytumFittkaui_iOS = "pachyphytumfittkaui";
    const string kPachyphytumGlutinicaule_iOS = "pachyphytumglutinicaule";
    const string kPachyphytumHookeri_iOS = "pachyphytumhookeri";
    const string kPachyphytumOviferum_iOS = "pachyphytumoviferum";
    const string kSedumMorganianum_iOS = "sedummorganianum";
    const string kSedumPachyphyllum_iOS = "sedumpachyphyllum";
    const string kSempervivum_iOS = "sempervivum";
    const string kSenecioRowleyanus_iOS = "seneciorowleyanus";
    const string kSenecioSerpens_iOS = "senecioserpens";
    const string kRandom_iOS = "random";

    /// <summary>
    /// Activated by OnInitializeFailed and deactivated by OnInitialized. Neither callback checks it
    /// for null, so it must be assigned in the Inspector.
    /// </summary>
    public GameObject noConnectionFoundGraphic;

    /// <summary>
    /// Both references are static, so every Purchaser instance shares them and they persist across
    /// scene loads; a Purchaser in a later scene sees them set and skips initialization.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Checks only the controller. InitializePurchasing repeats a stricter check on both
    /// references, so a second call is harmless either way.
    /// </summary>
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Registers 26 products: the apartment and cat house as NonConsumable, and 23 plant packs plus
    /// the random pack as Consumable. Each is given one store ID under the GooglePlay and
    /// MacAppStore names. Initialization finishes asynchronously, so the controller stays null
    /// until OnInitialized runs, and any Buy call made before then only logs a failure.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kApartment_ID, ProductType.NonConsumable, new IDs(){
            { kApartment_Android, GooglePlay.Name },
            { kApartment_Android, MacAppStore.Name }
        });

        // As a NonConsumable, the cat house is owned once bought and is the kind of product
        // RestorePurchases can bring back.
        builder.AddProduct(kCatKey_ID, ProductType.NonConsumable, new IDs(){
            { kCatKey_Android, GooglePlay.Name },
            { kCatKey_Android, MacAppStore.Name }
        });

        // Consumable plant packs can be bought any number of times, and each completed purchase
        // adds PurchaseQuantity seeds in ProcessPurchase. The same pattern repeats for every plant
        // below.
        builder.AddProduct(kAeonium_ID, ProductType.Consumable, new IDs(){
            { kAeonium_Android, GooglePlay.Name },
            { kAeonium_Android, MacAppStore.Name }
        });

        builder.AddProduct(kAgaveBlueGlow_ID, ProductType.Consumable, new IDs(){
            { kAgaveBlueGlow_Android, GooglePlay.Name },
            { kAgaveBlueGlow_Android, MacAppStore.Name }
        });

        builder.AddProduct(kAgaveMacroacantha_ID, ProductType.Consumable, new IDs(){
            { kAgaveMacroacantha_Android, GooglePlay.Name },
            { kAgaveMacroacantha_Android, MacAppStore.Name }
        });

        builder.AddProduct(kAloeBlueElf_ID, ProductType.Consumable, new IDs(){
            { kAloeBlueElf_Android, GooglePlay.Name },
            { kAloeBlueElf_Android, MacAppStore.Name }
        });

        builder.AddProduct(kAloeVera_ID, ProductType.Consumable, new IDs(){
            { kAloeVera_Android, GooglePlay.Name },
            { kAloeVera_Android, MacAppStore.Name }
        });

        // Here the general ID has no underscore but the store ID does. WithID looks up by the
        // general ID, while receipt matching in ProcessPurchase uses the store ID.
        builder.AddProduct(kCheiridopsisDenticulata_ID, ProductType.Consumable, new IDs(){
            { kCheiridopsisDenticulata_Android, GooglePlay.Name },
            { kCheiridopsisDenticulata_Android, MacAppStore.Name }
        });

        builder.AddProduct(kEcheveriaLola_ID, ProductType.Consumable, new IDs(){
            { kEcheveriaLola_Android, GooglePlay.Name },
            { kEcheveriaLola_Android, MacAppStore.Name }
        });

        builder.AddProduct(kEcheveriaGlauca_ID, ProductType.Consumable, new IDs(){
            { kEcheveriaGlauca_Android, GooglePlay.Name },
            { kEcheveriaGlauca_Android, MacAppStore.Name }
        });

        builder.AddProduct(kEcheveriaRunyonii_ID, ProductType.Consumable, new IDs(){
            { kEcheveriaRunyonii_Android, GooglePlay.Name },
            { kEcheveriaRunyonii_Android, MacAppStore.Name }
        });

        builder.AddProduct(kFenestrariaAurantiaca_ID, ProductType.Consumable, new IDs(){
            { kFenestrariaAurantiaca_Android, GooglePlay.Name },
            { kFenestrariaAurantiaca_Android, MacAppStore.Name }
        });

        builder.AddProduct(kHaworthiaAttenuata_ID, ProductType.Consumable, new IDs(){
            { kHaworthiaAttenuata_Android, GooglePlay.Name },
            { kHaworthiaAttenuata_Android, MacAppStore.Name }
        });

        builder.AddProduct(kKalanchoeRotundifolia_ID, ProductType.Consumable, new IDs(){
            { kKalanchoeRotundifolia_Android, GooglePlay.Name },
            { kKalanchoeRotundifolia_Android, MacAppStore.Name }
        });

        builder.AddProduct(kKalanchoeThrysiflora_ID, ProductType.Consumable, new IDs(){
            { kKalanchoeThrysiflora_Android, GooglePlay.Name },
            { kKalanchoeThrysiflora_Android, MacAppStore.Name }
        });

        builder.AddProduct(kLithopsOpticaRubra_ID, ProductType.Consumable, new IDs(){
            { kLithopsOpticaRubra_Android, GooglePlay.Name },
            { kLithopsOpticaRubra_Android, MacAppStore.Name }
        });

        builder.AddProduct(kPachyphytumFittkaui_ID, ProductType.Consumable, new IDs(){
            { kPachyphytumFittkaui_Android, GooglePlay.Name },
            { kPachyphytumFittkaui_Android, MacAppStore.Name }
        });

        builder.AddProduct(kPachyphytumGlutinicaule_ID, ProductType.Consumable, new IDs(){
            { kPachyphytumGlutinicaule_Android, GooglePlay.Name },
            { kPachyphytumGlutinicaule_Android, MacAppStore.Name }
        });

        builder.AddProduct(kPachyphytumHookeri_ID, ProductType.Consumable, new IDs(){
            { kPachyphytumHookeri_Android, GooglePlay.Name },
            { kPachyphytumHookeri_Android, MacAppStore.Name }
        });

        builder.AddProduct(kPachyphytumOviferum_ID, ProductType.Consumable, new IDs(){
            { kPachyphytumOviferum_Android, GooglePlay.Name },
            { kPachyphytumOviferum_Android, MacAppStore.Name }
        });

        builder.AddProduct(kSedumMorganianum_ID, ProductType.Consumable, new IDs(){
            { kSedumMorganianum_Android, GooglePlay.Name },
            { kSedumMorganianum_Android, MacAppStore.Name }
        });

        builder.AddProduct(kSedumPachyphyllum_ID, ProductType.Consumable, new IDs(){
            { kSedumPachyphyllum_Android, GooglePlay.Name },
            { kSedumPachyphyllum_Android, MacAppStore.Name }
        });

        builder.AddProduct(kSempervivum_ID, ProductType.Consumable, new IDs(){
            { kSempervivum_Android, GooglePlay.Name },
            { kSempervivum_Android, MacAppStore.Name }
        });

        builder.AddProduct(kSenecioRowleyanus_ID, ProductType.Consumable, new IDs(){
            { kSenecioRowleyanus_Android, GooglePlay.Name },
            { kSenecioRowleyanus_Android, MacAppStore.Name }
        });

        builder.AddProduct(kSenecioSerpens_ID, ProductType.Consumable, new IDs(){
            { kSenecioSerpens_Android, GooglePlay.Name },
            { kSenecioSerpens_Android, MacAppStore.Name }
        });

        // The random pack is consumable too. ProcessPurchase grants it by rolling six distinct
        // plant types instead of reading PurchaseQuantity.
        builder.AddProduct(kRandom_ID, ProductType.Consumable, new IDs(){
            { kRandom_Android, GooglePlay.Name },
            { kRandom_Android, MacAppStore.Name }
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both references are assigned together in OnInitialized, so they are either both set or,
    /// before success, both null.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Goes through IDforPlantType so both overloads share one quantity table. A PlantType with no
    /// case there becomes "fakeplantID", which falls to the default here and yields 0.
    /// </summary>
    private static int PurchaseQuantity(PlantType plantType)
    {
        return PurchaseQuantity(IDforPlantType(plantType));
    }

    /// <summary>
    /// Seeds granted per pack for each general ID. For example, aeonium gives 5 and
    /// sedummorganianum gives 2. The apartment, the cat house and unknown IDs give 0. The 9 for the
    /// random ID equals what the random branch of ProcessPurchase hands out (three types at 1 plus
    /// three at 2), but that branch adds the seeds directly and never reads this value.
    /// </summary>
    private static int PurchaseQuantity(string ID)
    {
        switch(ID)
        {
            case kRandom_ID:
                return 9;
            case kAeonium_ID:
                return 5;
            case kAgaveBlueGlow_ID:
                return 3;
            case kAgaveMacroacantha_ID:
                return 3;
            case kAloeBlueElf_ID:
                return 3;
            case kAloeVera_ID:
                return 3;
            case kCheiridopsisDenticulata_ID:
                return 10;
            case kEcheveriaLola_ID:
                return 10;
            case kEcheveriaGlauca_ID:
                return 10;
            case kEcheveriaRunyonii_ID:
                return 10;
            case kFenestrariaAurantiaca_ID:
                return 10;
            case kHaworthiaAttenuata_ID:
                return 10;
            case kKalanchoeRotundifolia_ID:
                return 5;
            case kKalanchoeThrysiflora_ID:
                return 5;
            case kLithopsOpticaRubra_ID:
                return 10;
            case kPachyphytumFittkaui_ID:
                return 10;
            case kPachyphytumGlutinicaule_ID:
                return 5;
            case kPachyphytumHookeri_ID:
                return 10;
            case kPachyphytumOviferum_ID:
                return 5;
            case kSedumMorganianum_ID:
                return 2;
            case kSedumPachyphyllum_ID:
                return 10;
            case kSempervivum_ID:
                return 10;
            case kSenecioRowleyanus_ID:
                return 2;
            case kSenecioSerpens_ID:
                return 5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// The inverse of IDforPlantType. Note that the oviferum ID pairs with PACHYPHYTUM_MOONSTONES
    /// and the runyonii ID with ECHEVERIA_RUNYONI. Any ID with no case, including the random,
    /// apartment and cat house IDs, yields SENECIO_SERPENS. ProcessPurchase reaches this only after
    /// those three IDs have been handled.
    /// </summary>
    private static PlantType PlantTypeForID(string ID)
    {
        switch (ID)
        {
            case kAeonium_ID:
                return PlantType.AEONIUM;
            case kAgaveBlueGlow_ID:
                return PlantType.AGAVE_BLUE_GLOW;
            case kAgaveMacroacantha_ID:
                return PlantType.AGAVE_MACROACANTHA;
            case kAloeBlueElf_ID:
                return PlantType.ALOE_BLUE_ELF;
            case kAloeVera_ID:
                return PlantType.ALOE_VERA;
            case kCheiridopsisDenticulata_ID:
                return PlantType.CHEIRIDOPSIS_DENTICULATA;
            case kEcheveriaLola_ID:
                return PlantType.ECHEVERIA_LOLA;
            case kEcheveriaGlauca_ID:
                return PlantType.ECHEVERIA_GLAUCA;
            case kEcheveriaRunyonii_ID:
                return PlantType.ECHEVERIA_RUNYONI;
            case kFenestrariaAurantiaca_ID:
                return PlantType.FENESTRARIA_AURANTIACA;
            case kHaworthiaAttenuata_ID:
                return PlantType.HAWORTHIA_ATTENUATA;
            case kKalanchoeRotundifolia_ID:
                return PlantType.KALANCHOE_ROTUNDIFOLIA;
            case kKalanchoeThrysiflora_ID:
                return PlantType.KALANCHOE_THRYSIFLORA;
            case kLithopsOpticaRubra_ID:
                return PlantType.LITHOPS_OPTICA_RUBRA;
            case kPachyphytumFittkaui_ID:
                return PlantType.PACHYPHYTUM_FITTKAUI;
            case kPachyphytumGlutinicaule_ID:
                return PlantType.PACHYPHYTUM_GLUTINICAULE;
            case kPachyphytumHookeri_ID:
                return PlantType.PACHYPHYTUM_HOOKERI;
            case kPachyphytumOviferum_ID:
                return PlantType.PACHYPHYTUM_MOONSTONES;
            case kSedumMorganianum_ID:
                return PlantType.SEDUM_MORGANIANUM;
            case kSedumPachyphyllum_ID:
                return PlantType.SEDUM_PACHYPHYLLUM;
            case kSempervivum_ID:
                return PlantType.SEMPERVIVUM;
            case kSenecioRowleyanus_ID:
                return PlantType.SENECIO_ROWLEYANUS;
            case kSenecioSerpens_ID:
                return PlantType.SENECIO_SERPENS;
            default:
                return PlantType.SENECIO_SERPENS;
        }
    }

    /// <summary>
    /// Maps each plant type to its general product ID. The default "fakeplantID" is not among the
    /// registered products, so BuyProductID finds no product and only logs, and PurchaseQuantity
    /// returns 0 for it.
    /// </summary>
    private static string IDforPlantType(PlantType plantType)
    {
        switch (plantType)
        {
            case PlantType.AEONIUM:
                return kAeonium_ID;
            case PlantType.AGAVE_BLUE_GLOW:
                return kAgaveBlueGlow_ID;
            case PlantType.AGAVE_MACROACANTHA:
                return kAgaveMacroacantha_ID;
            case PlantType.ALOE_BLUE_ELF:
                return kAloeBlueElf_ID;
            case PlantType.ALOE_VERA:
                return kAloeVera_ID;
            case PlantType.CHEIRIDOPSIS_DENTICULATA:
                return kCheiridopsisDenticulata_ID;
            case PlantType.ECHEVERIA_LOLA:
                return kEcheveriaLola_ID;
            case PlantType.ECHEVERIA_GLAUCA:
                return kEcheveriaGlauca_ID;
            case PlantType.ECHEVERIA_RUNYONI:
                return kEcheveriaRunyonii_ID;
            case PlantType.FENESTRARIA_AURANTIACA:
                return kFenestrariaAurantiaca_ID;
            case PlantType.HAWORTHIA_ATTENUATA:
                return kHaworthiaAttenuata_ID;
            case PlantType.KALANCHOE_ROTUNDIFOLIA:
                return kKalanchoeRotundifolia_ID;
            case PlantType.KALANCHOE_THRYSIFLORA:
                return kKalanchoeThrysiflora_ID;
            case PlantType.LITHOPS_OPTICA_RUBRA:
                return kLithopsOpticaRubra_ID;
            case PlantType.PACHYPHYTUM_FITTKAUI:
                return kPachyphytumFittkaui_ID;
            case PlantType.PACHYPHYTUM_GLUTINICAULE:
                return kPachyphytumGlutinicaule_ID;
            case PlantType.PACHYPHYTUM_HOOKERI:
                return kPachyphytumHookeri_ID;
            case PlantType.PACHYPHYTUM_MOONSTONES:
                return kPachyphytumOviferum_ID;
            case PlantType.SEDUM_MORGANIANUM:
                return kSedumMorganianum_ID;
            case PlantType.SEDUM_PACHYPHYLLUM:
                return kSedumPachyphyllum_ID;
            case PlantType.SEMPERVIVUM:
                return kSempervivum_ID;
            case PlantType.SENECIO_ROWLEYANUS:
                return kSenecioRowleyanus_ID;
            case PlantType.SENECIO_SERPENS:
                return kSenecioSerpens_ID;
            default:
                return "fakeplantID";
        }
    }


    /// <summary>
    /// Returns as soon as the request is started. The key is unlocked later, in ProcessPurchase,
    /// only if the receipt validates.
    /// </summary>
    public void BuyCatHouse()
    {
        // Buy the cat house's non-consumable product using its general identifier.
        BuyProductID(kCatKey_ID);
    }

    public void BuyApartment()
    {
        // Buy the apartment's non-consumable product using its general identifier. 
        BuyProductID(kApartment_ID);
    }

    /// <summary>
    /// The seed count granted is not set here. ProcessPurchase computes it from PurchaseQuantity
    /// after converting the product ID back to a PlantType.
    /// </summary>
    public void BuyPlant(PlantType plantType)
    {
        // Buy the plant
        BuyProductID(IDforPlantType(plantType));
    }

    /// <summary>
    /// The six plant types are rolled in ProcessPurchase after the purchase completes, not when the
    /// request is made.
    /// </summary>
    public void BuyRandomPlants()
    {
        // Buy the random plants
        BuyProductID(kRandom_ID);
    }

    /// <summary>
    /// Shared by every Buy method. It has three outcomes: start an asynchronous purchase, log that
    /// the product is missing or unavailable, or log that initialization has not finished. Nothing
    /// is returned to the caller in any case.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // Any exception from the lookup or from InitiatePurchase is logged here instead of
        // propagating to the caller.
        try
        {
            // Without this guard m_StoreController would be null before OnInitialized runs and the
            // lookup would throw.
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // definition.id is the general ID, not the store-specific one.
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);

                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        // Complete the unexpected exception handling ...
        catch (Exception e)
        {
            // ... by reporting any unexpected exception for later diagnosis.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Returning here keeps m_StoreExtensionProvider from being used while it is still
            // null.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        //Add listener for deferred purchases
        extensions.GetExtension<IAppleExtensions>().RegisterPurchaseDeferredListener(product => Console.WriteLine(product.definition.id));

        // Runs only after both references are set, so hiding the graphic coincides with
        // BuyProductID becoming able to proceed.
        noConnectionFoundGraphic.SetActive(false);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        // The references stay null, so every later Buy call logs "Not initialized" until
        // InitializePurchasing is called again and succeeds.
        noConnectionFoundGraphic.SetActive(true);
    }

    /// <summary>
    /// Called by the store for each purchase, restored ones included. It validates the receipt and
    /// grants content for receipt entries whose productID matches this product's store ID. It
    /// returns Complete on every path that finishes, including an invalid receipt or no matching
    /// entry. Only IAPSecurityException is caught; any other exception leaves this method.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // May be null in a scene without a Nursery; every later use is guarded. It is marked dirty
        // before validation, so this happens even when the receipt is rejected.
        Nursery nursery = FindObjectOfType<Nursery>();
        // May be null, and each seed-granting branch checks it before changing counts.
        SeedPasser passer = SeedPasser.instance;
        if( nursery != null )
        {
            nursery.markDirty();
        }

        // A product has been purchased by this user.
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        //Validator-----------
        // A device receipt for an IAP should never be unlocked without CrossPlatformValidator
        // See also:
        // - https://developer.apple.com/library/ios/releasenotes/General/ValidateAppStoreReceipt/Chapter/ValidateRemotely.html#//apple_ref/doc/uid/TP40010573-CH104-SW1
        // - http://developer.android.com/google/play/billing/billing_reference.html

        // Prepare the validator with the secrets we prepared in the Editor
        // obfuscation window.
        var validator =
            new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
            Application.bundleIdentifier);

        // Covers validation and granting. A validation failure jumps straight to the catch below,
        // so nothing is granted.
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            // A receipt can hold several entries, so each entry is checked against the purchased
            // product separately.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                // Content is granted once for each entry whose productID equals this product's
                // store-specific ID. Entries for other products are only logged.
                if (productReceipt.productID == args.purchasedProduct.definition.storeSpecificId)
                {
                    // Here you should provide the content purchased to the user. 
                    if (args.purchasedProduct.definition.id == kCatKey_ID)
                    {
                        // Unlock the cat key
                        notPlantInNursery[] plants = FindObjectsOfType<notPlantInNursery>();
                        // Array.Find returns null when no notPlantInNursery with the CATHOUSE
                        // product is in the scene.
                        notPlantInNursery nip = Array.Find<notPlantInNursery>(plants, e => e.product == notPlantInNursery.Product.CATHOUSE);
                        // When no such object is found, hasCatKey is not set and nothing is saved.
                        if (nip != null)
                        {
                            // The in-scene object is updated first; the flag is then saved only if
                            // a DataPasser exists.
                            nip.hasTheKey();
                            var dataPasser = FindObjectOfType<DataPasser>();
                            if( dataPasser != null )
                            {
                                dataPasser.hasCatKey = true;
                                // Persists the lock flags so the unlock survives a restart.
                                DataManager.SaveLocks(dataPasser);
                            }
                        }
                    }
                    else if (args.purchasedProduct.definition.id == kApartment_ID)
                    {
                        // Unlock the apartment key.
                        notPlantInNursery[] plants = FindObjectsOfType<notPlantInNursery>();
                        // Works like the cat house branch, but looks for the APARTMENT product and
                        // sets hasAptKey.
                        notPlantInNursery nip = Array.Find<notPlantInNursery>(plants, e => e.product == notPlantInNursery.Product.APARTMENT);
                        if (nip != null)
                        {
                            nip.hasTheKey();
                            var dataPasser = FindObjectOfType<DataPasser>();
                            if (dataPasser != null)
                            {
                                // Saved through the same SaveLocks call the cat house branch uses.
                                dataPasser.hasAptKey = true;
                                DataManager.SaveLocks(dataPasser);
                            }
                        }
                    }
                    else if (args.purchasedProduct.definition.id == kRandom_ID)
                    {
                        // Randomly select six distinct plants: one seed each of the first three, two seeds each of the other three
                        PlantType[] randomTypes1 = new PlantType[3];
                        // randomTypes1 collects the types that get one seed each and randomTypes2
                        // those that get two; the same index pairs them for the popup.
                        PlantType[] randomTypes2 = new PlantType[3];
                        // Every PlantType member is a candidate, so a new enum value joins the
                        // random pool automatically.
                        PlantType[] allPlantTypes = (PlantType[])Enum.GetValues(typeof(PlantType));
                        // Holds every type chosen so far, so the six picks are distinct. These
                        // loops only end if PlantType has at least six values.
                        List<PlantType> selectedTypes = new List<PlantType>();
                        // Each pass picks one type for randomTypes1 and then one for randomTypes2,
                        // giving three of each after three passes.
                        for (int i = 0; i < 3; ++i)
                        {
                            PlantType selectPlant;
                            do
                            {
                                // The integer Random.Range excludes its maximum, so the index runs
                                // from 0 to Length - 1.
                                selectPlant = allPlantTypes[UnityEngine.Random.Range(0, allPlantTypes.Length)];
                            } while (selectedTypes.Contains(selectPlant));
                            selectedTypes.Add(selectPlant);
                            randomTypes1[i] = selectPlant;
                            do
                            {
                                selectPlant = allPlantTypes[UnityEngine.Random.Range(0, allPlantTypes.Length)];
                            } while (selectedTypes.Contains(selectPlant));
                            selectedTypes.Add(selectPlant);
                            randomTypes2[i] = selectPlant;
                        }

                        // add seeds
                        if (passer != null)
                        {
                            for (int i = 0; i < 3; ++i)
                            {
                                // For example, if the types are A, B, C in randomTypes1 and D, E,
                                // F in randomTypes2, then A, B and C each gain 1 and D, E and F
                                // each gain 2, for 9 seeds in total.
                                passer.seedCount[randomTypes1[i]]+=1;
                                passer.seedCount[randomTypes2[i]]+=2;
                            }
                            // Saves once, after all six counts have changed.
                            DataManager.SaveSeedCounts(passer);
                        }

                        // pop up the random seedlings
                        if (nursery != null)
                        {
                            // Receives the same two arrays, so the popup shows exactly the types
                            // credited above.
                            nursery.popupRandomSeedlings(randomTypes1, randomTypes2);
                        }
                    }
                    else
                    {
                        // Only plant IDs reach this branch. For example, "echeverialola" gives
                        // ECHEVERIA_LOLA.
                        PlantType pt = PlantTypeForID(args.purchasedProduct.definition.id);
                        // That type maps back to "echeverialola", so purchaseQuantity is 10.
                        int purchaseQuantity = PurchaseQuantity(pt);

                        if (passer != null)
                        {
                            // On the first purchase of a type there is no entry to add to, so the
                            // count is set instead of incremented.
                            if (!passer.seedCount.ContainsKey(pt))
                            {
                                passer.seedCount[pt] = purchaseQuantity;
                            }
                            else
                            {
                                passer.seedCount[pt] += purchaseQuantity;
                            }
                            // Saves whenever a passer exists, whichever path set the count.
                            DataManager.SaveSeedCounts(passer);
                        }

                        // pop up the bought seedling
                        if (nursery != null)
                        {
                            // Gets the same quantity that was added to the count.
                            nursery.popupBoughtSeedling(pt, purchaseQuantity);
                        }
                    }
                }
            }
        }
        catch (IAPSecurityException)
        {
            // The purchase is still returned as Complete below, so the store will not deliver it
            // again.
            Debug.Log("Invalid receipt, not unlocking content");
        }
        //--------------------

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Only logs. No game state changes and the no-connection graphic is left as it is.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
