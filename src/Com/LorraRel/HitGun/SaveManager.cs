/*
 * Persists which guns are unlocked as JSON in guns_save.txt under persistentDataPath, and the last
 * selected gun's name in PlayerPrefs. Awake loads the file or, without one, builds defaults from
 * each gun's unlockedByDefault and writes them. When no selection is stored, it also picks the
 * first default-unlocked gun. Start, after every Awake, unlocks the selected gun in the shop, and
 * SaveGun rewrites the whole file on each change.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class SaveManager : MonoBehaviour
    {
        [SerializeField]
        private ScriptableGun[] _guns = null;
        private Dictionary<string, bool> _gunStatuses = new Dictionary<string, bool>();
        private string _lastSelectedGun;
        public static SaveManager Instance = null;

        /// <summary>
        /// The get reads PlayerPrefs every time; an empty string means nothing was stored.
        /// </summary>
        public string lastSelectedGun
        {
            get
            {
                return PlayerPrefs.GetString("lastSelectedGun", string.Empty);
            }
            set
            {
                this._lastSelectedGun = value;
                PlayerPrefs.SetString("lastSelectedGun", this._lastSelectedGun);
            }
        }

        private void Awake()
        {
            SaveManager.Instance = this;
            if (!this.LoadGuns())
            {
                this.CreateGuns();
                this.SaveGuns();
            }
            this._lastSelectedGun = this.lastSelectedGun;
            if (this._lastSelectedGun == string.Empty)
            {
                for (int i = 0; i < this._guns.Length; i++)
                {
                    if (this._guns[i].gunPrefab.unlockedByDefault)
                    {
                        this.lastSelectedGun = this._guns[i].gunPrefab.gunName;
                        break;
                    }
                }
            }
        }

        private void Start()
        {
            GunShopManager.Instance.UnlockGun(this.lastSelectedGun, true);
        }

        private void CreateGuns()
        {
            this._gunStatuses.Clear();
            for (int i = 0; i < this._guns.Length; i++)
            {
                // Dictionary.Add throws if two guns share a name.
                this._gunStatuses.Add(this._guns[i].gunPrefab.gunName, this._guns[i].gunPrefab.unlockedByDefault);
            }
        }

        private bool LoadGuns()
        {
            if (!System.IO.File.Exists(Application.persistentDataPath + "/guns_save.txt"))
            {
                return false;
            }
            string data = System.IO.File.ReadAllText(Application.persistentDataPath + "/guns_save.txt");
            if (data == null)
            {
                return false;
            }
            JSONObject asObject = JSON.Parse(data).AsObject;
            // Loaded entries replace the defaults entirely, so a gun absent from the file is
            // unknown and IsUnlocked throws for it.
            this._gunStatuses.Clear();
            int i = 0;
            while (i < asObject.Count)
            {
                // Each entry is a two-element node read by position, name then flag, matching the
                // order in which SaveGuns adds them.
                this._gunStatuses.Add(asObject[i][0], asObject[i][1]);
                i++;
            }
            return true;
        }

        private void SaveGuns()
        {
            var jsonSave = new JSONObject();
            foreach (var kvp in this._gunStatuses)
            {
                var gunKVP = new JSONObject();
                gunKVP.Add(kvp.Key);
                gunKVP.Add(kvp.Value);
                jsonSave.Add(gunKVP);
            }
            this.SaveJSON(jsonSave.ToString(), "guns_save");
        }

        public bool IsUnlocked(string gunName)
        {
            return this._gunStatuses[gunName];
        }

        public void SaveGun(string gunName, bool unlocked)
        {
            this._gunStatuses[gunName] = unlocked;
            this.SaveGuns();
        }

        private void SaveJSON(string jsonToSave, string fileName)
        {
            string path = Application.persistentDataPath + "/" + fileName + ".txt";
            System.IO.File.WriteAllText(path, jsonToSave);
        }
    }
}
