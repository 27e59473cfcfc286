/*
 * Saves and restores one planter scene: plants, grass, pot type, names and selector names go to a
 * binary file under the persistent data path, while seed counts, settings and unlock keys go to
 * separate files. Start picks the save file from the DataPasser's environment number, then either
 * loads it or builds a new random layout and saves it. Saving is split across calls: Save fills
 * DATA, serialize writes it 0.05 seconds later, and closeFile closes the file and clears DATA a
 * frame after that. A non-null DATA makes Save return early. Once started, saves come from the
 * autosave timer, loss of focus and saveLater. A failed load moves a backup file into place and
 * loads scene 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class DataManager : MonoBehaviour{	
	public const float SAVE_FREQ = 30f;

    /// <summary>
    /// Reset in Start and written into settings.dat on each Save next to the sound flag.
    /// </summary>
    private DateTime vacationReturnReference = DateTime.MinValue;
    public Canvas menu;
    public Text potNameTextBox;
    /// <summary>
    /// Zero-based: Start subtracts one from the DataPasser's PlantSelection, so a stored 1 becomes
    /// 0.
    /// </summary>
    public int plantSelection = 0;
	public Selector selector;
    public GameObject plantParent, potMama;
	public PotAnimator pot;
	public Transform prefabGrove, prefabCats, prefabApartment;
	//Load
	private FileStream FILE;
	/// <summary>
	/// Set from the start of Save until closeFile or a failed serialize clears it; Save returns
	/// early while it is set, so only one planter snapshot is pending at a time.
	/// </summary>
	private PlanterData DATA;
    /// <summary>
    /// Aliases of the arrays stored inside DATA, filled by Save and cleared together with DATA.
    /// </summary>
    private PlantData[] DPLANTS;
    private GrassData[] DGRASS;
	//States
	PlantManager plantManager;
	GrassManager grassManager;
	SeedPasser seedpasser;
	DataPasser dataPasser;
	Material skybox;
	/// <summary>
	/// Start uses this to choose between building a new planter and restoring the saved one; a
	/// successful load or PlantLayoutAccepted clears it.
	/// </summary>
	public bool firstPlay = true;
	//Autosave
    private float nextsave = 15f;
    public MusicManager musicManager;
	/// <summary>
	/// Save and the focus handler do nothing until PlantLayoutAccepted sets started.
	/// </summary>
	public bool started = false, savedSoundOff = false;
	// Used to pause game when not in periscope mode
	public Canvas playbackUI;
	public PotAnimator potAnimator;
	/// <summary>
	/// File name with a leading slash, appended to Application.persistentDataPath; its digit (none,
	/// 1, 2 or 3) is the environment number.
	/// </summary>
	public string saveName;

	/// <summary>
	/// The first save is due once the level has run 15 seconds, then every SAVE_FREQ, so at 15, 45,
	/// 75 and so on. If started is set late, nextsave catches up by 30 per frame and Save's
	/// pending-snapshot check drops most of those extra calls.
	/// </summary>
	private void Update(){
		//Autosave
		if(started && Time.timeSinceLevelLoad > nextsave){
			Save();
			nextsave += SAVE_FREQ;
		}
	}
	 
	void Start(){		
		vacationReturnReference = DateTime.MinValue;
		dataPasser = FindObjectOfType<DataPasser>();
		Debug.Log("datapasser found, env number: "+dataPasser.EnviromentNumber);

		// Numbers above zero map to planterInfoN.dat, so 2 gives /planterInfo2.dat; zero uses the
		// unnumbered file.
		if(dataPasser != null && dataPasser.EnviromentNumber > 0){
			saveName = "/planterInfo" + dataPasser.EnviromentNumber + ".dat";
		}
		else if(dataPasser.EnviromentNumber == 0){
			saveName = "/planterInfo.dat";
		}
		else{
			saveName = "/planterInfo.dat";
			//If no datapasser, check planter one, two, three, using whichever one is last updated.
			string root = Application.persistentDataPath;
			for(int i = 1; i < 4; ++i){
				string tempSaveName = "/planterInfo"+i+".dat";
				if(File.GetLastWriteTime(root+tempSaveName) > File.GetLastWriteTime(root+saveName)){//A new Enviroment has been created more recently
					saveName = tempSaveName;
				}//otherwise, saveName remains as it was.
			}
		}

		// Writes the chosen number back: /planterInfo2.dat strips to 2.dat, then to 2, which is
		// also stored as originalEnviromentNumber.
		if(saveName == "/planterInfo.dat"){
			dataPasser.EnviromentNumber = 0;
		}
		else{
			string planterNumber = saveName.Replace("/planterInfo", string.Empty);
			dataPasser.EnviromentNumber = int.Parse(planterNumber.Replace(".dat", string.Empty));
			dataPasser.originalEnviromentNumber = dataPasser.EnviromentNumber;
		}
			
		plantManager = FindObjectOfType<PlantManager>();
		grassManager = FindObjectOfType<GrassManager>();
		seedpasser = FindObjectOfType<SeedPasser>();
		// RESTART skips loading, so the planter is rebuilt as a first play even when a save
		// exists.
		if(dataPasser.process == DataPasser.Process.RESTART){
			firstPlay = true;//if load fails, this will be true
		}
		else{
			Load();
		}

		// New planter: unpause, prepare zero seed counts, randomize and accept a layout, add 20
		// grass, then attempt a first save.
		if(firstPlay){
			dataPasser.process = DataPasser.Process.START;
			//If game just started, unpause
			playbackUI.enabled = false;
			Time.timeScale = 1f;

			savedSoundOff = false;

			plantSelection = 3;
			// Every plant type starts at zero, but this dictionary is installed only if the
			// SeedPasser has none, so counts it already holds are kept.
			Dictionary<PlantType, int> seedCount = new Dictionary<PlantType, int>(PlantTypeComparer.instance);
			for(int i = 0; i < EnumPlantValues.allPlantTypes.Length; ++i){
				seedCount.Add(EnumPlantValues.allPlantTypes[i], 0);
			}
			if(dataPasser != null){
				plantSelection = dataPasser.PlantSelection -1;
				potNameTextBox.text = dataPasser.PotName;
			}
			if(seedpasser.seedCount == null){
				seedpasser.seedCount = seedCount;
			}

			plantManager.RandomizePlantLayout();
			plantManager.PlantLayoutAccepted();
			for(int i = 0; i < 20; ++i){
				grassManager.makeGrass(true);
			}

			// Process returns to IDLE before Save, and Save itself returns early unless started is
			// already true.
			dataPasser.process = DataPasser.Process.IDLE;

			Save();
		}
		else{
			plantManager.PlantLayoutAccepted();
			// A loaded planter is paused with playbackUI enabled, and in that case the menu is
			// hidden.
			if(playbackUI.isActiveAndEnabled)
				menu.gameObject.SetActive(false);
		}

		// Environments 2 and 3 add their own scenery prefab on top of the planter.
		if(saveName == "/planterInfo2.dat"){
			Instantiate(prefabCats);
		}

		if(saveName == "/planterInfo3.dat"){
			Instantiate(prefabApartment);
		}
	}

	void OnDestroy(){
		// Only the environment 1 planter touches render settings here: fog is switched off and the
		// skybox is set from the skybox field.
		if(saveName == "/planterInfo1.dat"){
			RenderSettings.fog = false;
			RenderSettings.skybox = skybox;
		}
	}

	/// <summary>
	/// Enables saving and autosave, sets up the pot, and on a first play shows the menu and calls
	/// captureTime before clearing firstPlay.
	/// </summary>
	public void PlantLayoutAccepted(){
		started = true;
		potAnimator.setup();
		if(firstPlay){
			menu.gameObject.SetActive(true);
			GetComponent<UIManager>().captureTime();
		}
		firstPlay = false;
	}

	/// <summary>
	/// Snapshots the planter into DATA and leaves the file write to serialize, while seed counts
	/// and settings are written at once. It returns before started, while a snapshot is pending, or
	/// while time is scaled below 0.01, which includes the 1e-11 pause mobileLoad sets.
	/// </summary>
	public void Save(){
		// Sets the Mono runtime variable that selects its reflection-based serializer; each method
		// here that uses BinaryFormatter sets it first.
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
      	if(!started){//if plants are being arranged w editor, don't save.
			return;
		}
		if(DATA != null){
			return;
		}
		if(Time.timeScale < 0.01f){
			return;
		}
		// Unused assets are released before saving unless UIManager reports that a nursery save
		// just happened.
		if(!GetComponent<UIManager>().justSavedForNursery){
			Resources.UnloadUnusedAssets();
		}

		try{
			DATA = new PlanterData();
			DATA.dict = new Dictionary<string, object>();
			// mobileLoad passes this time to the Playback component's setLastPlayedTime.
			DATA.dict["time"] = DateTime.Now;

			Plant[] plants = plantParent.GetComponentsInChildren<Plant>();
            Grass[] grass = plantParent.GetComponentsInChildren<Grass>();

			// Both arrays are sized to every child found. Ghosted plants are skipped below, so
			// with 5 plants of which 2 are ghosted, j ends at 3 and entries 3 and 4 stay null.
			DATA.dict["_plants"] = new PlantData[plants.Length];
            DATA.dict["_grass"] = new GrassData[grass.Length];
			// The casts alias the arrays inside DATA, so filling DPLANTS and DGRASS fills the
			// snapshot itself.
			DPLANTS = (PlantData[]) DATA.dict["_plants"];
            DGRASS = (GrassData[]) DATA.dict["_grass"];

			DATA.dict["potType"] = potAnimator.potType;
			DATA.dict["potName"] = potNameTextBox.text;
			DATA.dict["plantSelection"] = plantSelection;
			DATA.dict["sNames"] = selector.sNames;

			int j = 0;//index for saving plants
			for (int i = 0; i < plants.Length; i++){
				if(!plants[i].isGhosted()){
					DPLANTS[j] = new PlantData();
                    DPLANTS[j].dict = new Dictionary<string, object> ();

					Dictionary<string, object> d = DPLANTS[j].dict;
					d["variety"] = plants[i].variety;
					plants[i].fallUntilPlanted();//this is a hack. Save only works if plants actually fall.

					// posY is stored, but mobileLoad places plants at the plant parent's height
					// instead.
					Vector3 tempVector = plants[i].transform.position;
					d["posX"] = tempVector.x;
					d["posY"] = tempVector.y;
					d["posZ"] = tempVector.z;

					tempVector = plants[i].transform.localScale;
					d["scaleX"] = tempVector.x;
					d["scaleY"] = tempVector.y;
					d["scaleZ"] = tempVector.z;

					Quaternion tempQuat = plants[i].transform.localRotation;
					d["rotW"] = tempQuat.w;
					d["rotX"] = tempQuat.x;
					d["rotY"] = tempQuat.y;
					d["rotZ"] = tempQuat.z;

					d["name"] = plants[i].personalName;
					d["model"] = plants[i].modelOpt;
					d["material"] = plants[i].colorOpt;

					//save status of plant
					d["growthPct"] = 1f;
					d["hasMatured"] = plants[i].hasMatured;

					// growthPct stays 1 unless base layer 0 is in the Grow state, where the
					// animator's normalized time replaces it.
					AnimatorStateInfo animatorStateInfo = plants[i].animator.GetCurrentAnimatorStateInfo(0);
					if(animatorStateInfo.IsName("Grow")){
						d["growthPct"] = animatorStateInfo.normalizedTime;
					}

					d["water"] = plants[i].water;
					d["lastParched"] = plants[i].lastParched;
                
					// Flower keys are written only for an active flower not set to wilt, and
					// flowerGrowthPct only when its normalized time is positive, so mobileLoad
					// checks each key before reading it.
					if(plants[i].plantFlower != null && plants[i].plantFlower.gameObject.activeSelf && !plants[i].plantFlower.timeToWilt)
					{
						if(plants[i].plantFlower.flowerStateInfo.normalizedTime > 0)
						{
							d["flowerGrowthPct"] = plants[i].plantFlower.flowerStateInfo.normalizedTime;
						}
						d["begunFlowering"] = plants[i].plantFlower.timeFlowerReachedMaturity;
						Debug.Log("save mature flower? "+plants[i].plantFlower.matureFlower);
						d["matureFlower"] = plants[i].plantFlower.matureFlower;
						Debug.Log(plants[i].variety + " " +plants[i].plantFlower.flowerStateInfo.normalizedTime +" " +plants[i].plantFlower.timeFlowerReachedMaturity);
					}
					++j;
				}
			}

			// Grass is saved without filtering, so this array has no null gaps.
			for(int i = 0; i < grass.Length; ++i){
                DGRASS[i] = new GrassData();
                DGRASS[i].dict = new Dictionary<string, object>();

                Dictionary<string, object> d = DGRASS[i].dict;

                Vector3 tempVector = grass[i].transform.position;
                d["posX"] = tempVector.x;
                d["posY"] = tempVector.y;
                d["posZ"] = tempVector.z;

                tempVector = grass[i].transform.localScale;
                d["scaleX"] = tempVector.x;
                d["scaleY"] = tempVector.y;
                d["scaleZ"] = tempVector.z;

                Quaternion tempQuat = grass[i].transform.localRotation;
                d["rotW"] = tempQuat.w;
                d["rotX"] = tempQuat.x;
                d["rotY"] = tempQuat.y;
                d["rotZ"] = tempQuat.z;
			}
			//call Invoke on function "serialize" in .05 seconds
			Invoke("serialize", .05f);

			// Seed counts and settings are written straight away, before serialize writes the
			// planter file 0.05 seconds later.
			SaveSeedCounts(seedpasser);

			Settings settings = new Settings();
			settings.dict = new Dictionary<string, object>();
			// The sound flag is true whenever the listener volume is below full.
			settings.dict["savedSoundOff"] = AudioListener.volume < 1f;
			settings.dict["vacationReturnReference"] = vacationReturnReference;

			FileStream FILE2 = File.Create(Application.persistentDataPath + "/settings.dat");
            BinaryFormatter bf2 = new BinaryFormatter();
            bf2.Serialize(FILE2, settings);
            FILE2.Close();
		}
		catch (Exception e) {
			Debug.Log("Message " + e.Message);
		}
    }

	/// <summary>
	/// Writes DATA to the chosen save file and leaves the stream open for closeFile. On an
	/// exception it closes the stream and clears DATA itself.
	/// </summary>
	void serialize (){
		try{
			FILE = File.Create(Application.persistentDataPath + saveName);
			BinaryFormatter bf = new BinaryFormatter();
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			bf.Serialize(FILE, DATA);
			StartCoroutine(closeFile());
		}
		catch (Exception e) {
			Debug.Log("Message " + e.Message);
			// A failed write releases the file and DATA, so later saves are not dropped.
			if(FILE != null){
				FILE.Close();
			}
			DATA = null;
		}
	}

	/// <summary>
	/// Waits one frame, then closes the stream and clears DATA, which lets the next Save through;
	/// nurseryHelper runs only after the file is closed.
	/// </summary>
	IEnumerator closeFile(){
		yield return null;//Delay of one frame, for safety
		FILE.Close();
		DATA = null;
		DPLANTS = null;
		DGRASS = null;
		GetComponent<UIManager>().nurseryHelper();
	}

	/// <summary>
	/// Schedules Save after t seconds; the call still goes through all of Save's early returns.
	/// </summary>
	public void saveLater(float t){
		Invoke("Save", t);
	}

	/// <summary>
	/// Reads unlock keys and the last free seedling time from l.dat into the DataPasser. A readable
	/// file returns true, even with no keys; a missing file returns false with nothing changed; an
	/// unreadable file is deleted, each key is rebuilt from whether planterInfo1, 2 or 3 exists,
	/// the seedling time becomes MinValue, and false is returned.
	/// </summary>
	public static bool LoadLocks(DataPasser dp){
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        if(File.Exists(Application.persistentDataPath + "/l.dat")){
        	FileStream FILE = File.Open(Application.persistentDataPath + "/l.dat", FileMode.Open);  
        	BinaryFormatter bf = new BinaryFormatter();
       		try{
				Lock lk = (Lock)bf.Deserialize(FILE);
				if(lk.keys != null){
					dp.hasCatKey = (bool)lk.keys["ck"];
					dp.hasAptKey = (bool)lk.keys["ap"];
					dp.hasGroveKey = (bool)lk.keys["gr"];
					dp.lastFreeSeedling = (DateTime)lk.keys["lfs"];
				}
					FILE.Close();
				return true;
			}
			catch (Exception ex) {
				Debug.Log(ex.Message);
				FILE.Close();
				
				File.Delete(Application.persistentDataPath + "/l.dat");
				dp.lastFreeSeedling = DateTime.MinValue;
				dp.hasGroveKey = File.Exists(Application.persistentDataPath + "/planterInfo1.dat");
				dp.hasCatKey = File.Exists(Application.persistentDataPath + "/planterInfo2.dat");
				dp.hasAptKey = File.Exists(Application.persistentDataPath + "/planterInfo3.dat");
				return false;
			}
		}
		else{
			Debug.Log("LoadLocks fail: data not found"); 
			return false;
		}
	}

	/// <summary>
	/// Replaces l.dat with the four entries LoadLocks reads, under ck, ap, gr and lfs; any
	/// exception is logged and returns false.
	/// </summary>
	public static bool SaveLocks(DataPasser dp){
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		try{
			Lock l = new Lock();
			l.keys = new Dictionary<string, object> ();

			Dictionary<string, object> d = l.keys;
			d["ck"] = dp.hasCatKey;
			d["ap"] = dp.hasAptKey;
			d["gr"] = dp.hasGroveKey;
			d["lfs"] = dp.lastFreeSeedling;

			FileStream FILE = File.Create(Application.persistentDataPath + "/l.dat");
        	BinaryFormatter bf = new BinaryFormatter();
        	bf.Serialize(FILE, l);
        	FILE.Close(); 
			Debug.Log("SaveLocks success");
			return true; 
		}
		catch (Exception ex) {
			Debug.Log("SaveLocks failure: "+ex.Message);
			return false; 
		}
	}
	/// <summary>
	/// Replaces sc.dat with the SeedPasser's dictionary wrapped in an SC; mobileLoad prefers this
	/// file over counts stored in the planter data.
	/// </summary>
	public static bool SaveSeedCounts(SeedPasser sp){
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		try{
			SC l = new SC();
			l.sc = sp.seedCount;

			FileStream FILE = File.Create(Application.persistentDataPath + "/sc.dat");
        	BinaryFormatter bf = new BinaryFormatter();
        	bf.Serialize(FILE, l);
        	FILE.Close(); 
			Debug.Log("SaveSeedCounts success");
			return true; 
		}
		catch (Exception ex) {
			Debug.Log("SaveSeedCounts failure: "+ex.Message);
			return false; 
		}
	}		

	/// <summary>
	/// Reports true when opening the path throws an IOException. FileNotFoundException derives from
	/// IOException, so a missing path also reports true.
	/// </summary>
	protected virtual bool IsFileLocked(string path){
		FileStream stream = null;
		try{
			stream = System.IO.File.Open(path, System.IO.FileMode.Open);
		}
		catch (IOException){
			return true;
		}finally{
			if (stream != null) stream.Close();
		}
		return false;
	}

	/// <summary>
	/// Saves when focus is lost and may reload the Pot scene when focus returns. Before started, or
	/// while RenameKeyBoard.typing is set, focus changes are ignored and currentlyFocused is not
	/// updated.
	/// </summary>
	void OnApplicationFocus(bool nowFocused){
		Debug.Log("typing = "+RenameKeyBoard.typing);
		if(started && !RenameKeyBoard.typing){
			//if was focused and now not focused - player just left room - SAVE
			if(currentlyFocused && !nowFocused){
				Save();
			}
			//if was not focused and now focused - player just returned
			else if(!currentlyFocused && nowFocused){
				//If it hasn't updated more recently than 30 minutes ago
				if (Directory.GetLastAccessTime(Application.persistentDataPath + saveName).AddMinutes(30) < DateTime.Now){
					SceneManager.LoadScene("Pot");
				}
			}
			currentlyFocused = nowFocused;
		}
	}

	/// <summary>
	/// Starts as focused, so the first loss of focus triggers a save.
	/// </summary>
	private bool currentlyFocused = true;
	
	public bool Load(){
		return mobileLoad();
	}

	/// <summary>
	/// With no save file it only sets firstPlay and returns false. Otherwise it restores the
	/// planter and pauses the scene behind the playback UI; if reading or applying fails, it clears
	/// related files, moves a backup into place, loads scene 0 and returns false.
	/// </summary>
	public bool mobileLoad(){
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		if(File.Exists(Application.persistentDataPath + saveName)){
			BinaryFormatter bf = new BinaryFormatter();
			FileStream FILE = File.Open(Application.persistentDataPath + saveName, FileMode.Open);

			try{
				PlanterData planter = (PlanterData)bf.Deserialize(FILE);

				playbackUI.enabled = true;//Present scene is paused until Periscope view is enabled
				// The near-zero time scale freezes animation and makes Save return early.
				Time.timeScale = 1e-11f;
				
				// A repot takes the new one-based pot selection from the DataPasser; otherwise the
				// saved pot type is applied and recorded as the original.
				if(dataPasser.process == DataPasser.Process.REPOT){
					pot.setPotType(dataPasser.PotSelection - 1);
				}else{
					pot.setPotType((int)planter.dict["potType"]);
					dataPasser.originalPotSelection = (int)planter.dict["potType"];
				}
				// Seed counts come from the counts stored in the planter data when neither sc.dat
				// nor planterInfo_back.dat exists, from nothing new when only sc.dat is missing,
				// and from sc.dat otherwise. In each branch, counts the SeedPasser already holds
				// take priority.
				Dictionary<PlantType, int> seedCount = new Dictionary<PlantType, int>(PlantTypeComparer.instance);
				//if no seedCount file is found and no backup exists
								if(!File.Exists(Application.persistentDataPath + "/sc.dat") && !File.Exists(Application.persistentDataPath + "/planterInfo_back.dat")){
									if(seedpasser.seedCount == null){
										if(planter.dict.ContainsKey("seedCount")){
											seedCount = (Dictionary<PlantType, int>)planter.dict["seedCount"];
										}
										// Any plant type missing from the stored dictionary gets a
										// zero entry.
										for(int i = 0; i < EnumPlantValues.allPlantTypes.Length; ++i){
											if(!seedCount.ContainsKey(EnumPlantValues.allPlantTypes[i])){
												seedCount[EnumPlantValues.allPlantTypes[i]] = 0;
											}
										}
										seedpasser.seedCount = seedCount;
									}else{
										seedCount = seedpasser.seedCount;
									}
								}
				else if(!File.Exists(Application.persistentDataPath + "/sc.dat")){//no saved seed file
					if(seedpasser.seedCount != null){
						seedCount = seedpasser.seedCount;
					}
				}
				else{
					FileStream FILE2 = File.Open(Application.persistentDataPath + "/sc.dat", FileMode.Open);
					try{
						SC s = (SC)bf.Deserialize(FILE2);
						if(seedpasser.seedCount == null){
							seedCount = s.sc;
							for(int i = 0; i < EnumPlantValues.allPlantTypes.Length; ++i){
								if(!seedCount.ContainsKey(EnumPlantValues.allPlantTypes[i])){
									seedCount[EnumPlantValues.allPlantTypes[i]] = 0;
								}
							}
							seedpasser.seedCount = seedCount;
						}else{
							seedCount = seedpasser.seedCount;
						}
						FILE2.Close();
					} 
					catch (Exception e) {
						Debug.Log(e.Message);
						FILE2.Close();
						
						File.Delete(Application.persistentDataPath + "/sc.dat");
						if(seedpasser.seedCount != null){
							seedCount = seedpasser.seedCount;
						}
						
					}
				}

				// A missing settings file leaves savedSoundOff as it is; an unreadable one is
				// deleted.
				if(!File.Exists(Application.persistentDataPath + "/settings.dat")){
				}
				else{
					FileStream FILE2 = File.Open(Application.persistentDataPath + "/settings.dat", FileMode.Open);
					try{
						Settings settings = (Settings)bf.Deserialize(FILE2);
						if(settings.dict != null && settings.dict.ContainsKey("savedSoundOff")){
							savedSoundOff = (bool)settings.dict["savedSoundOff"];
						}
						FILE2.Close();
					} 
					catch (Exception e) {
						Debug.Log(e.Message);
						FILE2.Close();
						
						File.Delete(Application.persistentDataPath + "/settings.dat");
					}
				}

				plantSelection = (int)planter.dict["plantSelection"];
				selector.sNames = (string[])planter.dict["sNames"];
				// REPOT and ENVIROMENT bring a new name from the DataPasser; other processes
				// restore the saved name. Either way it becomes originalPotName.
				if(dataPasser.process == DataPasser.Process.REPOT || dataPasser.process == DataPasser.Process.ENVIROMENT){
					potNameTextBox.text = dataPasser.PotName;
					dataPasser.originalPotName = dataPasser.PotName;
				}else{
					potNameTextBox.text = (string)planter.dict["potName"];
					dataPasser.originalPotName = (string)planter.dict["potName"];
				}

				// Reset here, so the process-dependent choices above apply only to this load.
				dataPasser.process = DataPasser.Process.IDLE;

				PlantData[] plants = (PlantData[])planter.dict["_plants"];

				// Ghosted plants are not saved, so the array may end in null entries.
				for(int i = 0; i < plants.Length && plants[i] != null; ++i){
					Dictionary<string, object> d = plants[i].dict;
					Plant plant = plantManager.instantiate((PlantType)(int)d["variety"]);
					// A null result from instantiate skips that entry without ending the loop.
					if(plant != null){
						plant.variety = (PlantType)(int)d["variety"];
						plant.transform.parent = plantParent.transform;
						plant.transform.position = new Vector3((float)d["posX"],  plantParent.transform.position.y, (float)d["posZ"]);
						plant.transform.localScale = new Vector3((float)d["scaleX"],(float)d["scaleY"],(float)d["scaleZ"]);
						plant.transform.localRotation = new Quaternion((float)d["rotX"], (float)d["rotY"], (float)d["rotZ"], (float)d["rotW"]);
						plant.water = (float)d["water"];
						plant.personalName = (string)d["name"];
						plant.modelOpt = (int)d["model"];
						plant.setModel(true);
						plant.colorOpt = (int)d["material"];
						plant.lastParched = (DateTime)d["lastParched"];
						//Flower
						if(d.ContainsKey("begunFlowering") && plant.plantFlower != null){
							plant.plantFlower.timeFlowerReachedMaturity = (DateTime)d["begunFlowering"];
							// A stored MaxValue maturity time is turned into MinValue.
							if(plant.plantFlower.timeFlowerReachedMaturity == DateTime.MaxValue){
								plant.plantFlower.timeFlowerReachedMaturity = DateTime.MinValue;
							}
						}
						if(d.ContainsKey("flowerGrowthPct") && plant.plantFlower != null){
							plant.plantFlower.growthPct = (float)d["flowerGrowthPct"];
						}
						if(d.ContainsKey("matureFlower") && plant.plantFlower != null){
							plant.plantFlower.matureFlower = (bool)d["matureFlower"];
						}
						plant.firstStart = false;

						if(d.ContainsKey("hasMatured")){//some saves predate this feature
							plant.hasMatured = (bool)d["hasMatured"];
						}
						// A matured plant restarts Die from its first frame; otherwise Grow
						// resumes at the saved normalized time, so 0.4 continues 40 percent
						// through.
						if(plant.hasMatured){
							plant.animator.Play("Die", 0, 0);
						}else{
							plant.animator.Play("Grow", 0, (float)d["growthPct"]);
						}

					}
				}

				GrassData[] grass = (GrassData[])planter.dict["_grass"];

				for(int i = 0; i < grass.Length; ++i){
					Grass grassTemp = grassManager.instantiate();
					if(grassTemp != null){
						Dictionary<string, object> d = grass[i].dict;

						grassTemp.transform.parent = plantParent.transform;
						grassTemp.transform.position = new Vector3((float)d["posX"],  plantParent.transform.position.y, (float)d["posZ"]);
						// Grass always gets unit scale and the parent's height; only X, Z and
						// rotation come from the save.
						grassTemp.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
						grassTemp.transform.localRotation = new Quaternion((float)d["rotX"], (float)d["rotY"], (float)d["rotZ"], (float)d["rotW"]);

						grassTemp.setup(false);
					}
				}

				playbackUI.GetComponentInChildren<Playback>().setLastPlayedTime((DateTime)planter.dict["time"]);
				
				firstPlay = false;
				FILE.Close();
			}
			catch (Exception ex) {
				Debug.Log("load unsuccessful: data corrupted? "+ex.Message);
				if(FILE != null){
					FILE.Close();
				}
				// The backup name inserts _back before .dat, so /planterInfo2.dat pairs with
				// /planterInfo2_back.dat. If it was last written over a day ago, or is missing,
				// the current save overwrites it and BackupA and BackupB are copied to BackupAa
				// and BackupBb.
				System.DateTime lastSavedBack = File.GetLastWriteTime(Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_back.dat");
				if(lastSavedBack.AddDays(1) < DateTime.Now){//if the backup is a day old, it can be updated
					File.Copy(Application.persistentDataPath + saveName, Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_back.dat", true);
					if(File.Exists(Application.persistentDataPath+ saveName.Replace(".dat", string.Empty) + "_BackupA.dat")){
						File.Copy(Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_BackupA.dat", Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_BackupAa.dat", true);
					}
					if(File.Exists(Application.persistentDataPath+ saveName.Replace(".dat", string.Empty) + "_BackupB.dat")){
						File.Copy(Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_BackupB.dat", Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_BackupBb.dat", true);
					}
					
				}
				// sc.dat and settings.dat are removed so neither is read alongside a replacement
				// save.
				if(File.Exists(Application.persistentDataPath + "/sc.dat")){
					File.Delete(Application.persistentDataPath + "/sc.dat");
				}

				if(File.Exists(Application.persistentDataPath + "/settings.dat")){
					File.Delete(Application.persistentDataPath + "/settings.dat");
				}

				if(File.Exists(Application.persistentDataPath + saveName)){
					File.Delete(Application.persistentDataPath + saveName);
				}

				//Let's try backups in random order; each is moved into place, so a bad one is tried only once
				int random = UnityEngine.Random.Range(0, 2);
				// Range(0, 2) returns 0 or 1: 1 tries BackupA first, 0 tries BackupB first, and
				// each falls back to the other. With neither present, no save file is left.
				if(random == 1){
					if(File.Exists(Application.persistentDataPath+ saveName.Replace(".dat", string.Empty) + "_BackupA.dat")){
						File.Move(Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_BackupA.dat", Application.persistentDataPath + saveName);
					}else if(File.Exists(Application.persistentDataPath+ saveName.Replace(".dat", string.Empty) + "_BackupB.dat")){
						File.Move(Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_BackupB.dat", Application.persistentDataPath + saveName);
					}
				}else{
					if(File.Exists(Application.persistentDataPath+ saveName.Replace(".dat", string.Empty) + "_BackupB.dat")){
						File.Move(Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_BackupB.dat", Application.persistentDataPath + saveName);
					}else if(File.Exists(Application.persistentDataPath+ saveName.Replace(".dat", string.Empty) + "_BackupA.dat")){
						File.Move(Application.persistentDataPath + saveName.Replace(".dat", string.Empty) + "_BackupA.dat", Application.persistentDataPath + saveName);
					}
				}


				SceneManager.LoadScene(0);
				return false;//no data to load
			}
		}
		else{
			// UIManager.newGame is set only when the default planterInfo.dat is missing as well.
			firstPlay = true;
			if(!File.Exists(Application.persistentDataPath + "/planterInfo.dat")){
				GetComponent<UIManager>().newGame = true;
			}
		}
			
		// True only after a successful load, since that path clears firstPlay.
		return !firstPlay;
	}
}
