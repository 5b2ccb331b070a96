/*
 * Finds which hitlist a level belongs to and shows it through hitlistDisplay. It can also advance
 * to the next list, wrapping around, and asks the UI to show the hitlist once the display reports
 * it complete.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class HitlistManager : MonoBehaviour
    {
        public static HitlistManager Instance = null;

        public ScriptableHitlist[] hitLists;

        public HitlistDisplay hitlistDisplay;

        public int _currentHitlist;


        private void Awake()
        {
            Instance = this;
        }

        public void Setup(ScriptableLevel level)
        {
            for (int i = 0; i < hitLists.Length; i++)
            {
                // The first list that contains the level wins; if none does, the previous index is
                // kept.
                if (hitLists[i].ContainsLevel(level))
                {
                    _currentHitlist = i;
                    break ;
                }
            }

            hitlistDisplay.Setup(hitLists[_currentHitlist], _currentHitlist + 1, level);
        }

        void LoadList()
        {
            hitlistDisplay.Setup(hitLists[_currentHitlist], _currentHitlist + 1);
        }

        public void Nextlist()
        {
            _currentHitlist++;
            // Wraps to the first list after the last one.
            _currentHitlist %= hitLists.Length;
            LoadList();
        }

        public void CheckHitlist()
        {
            if (hitlistDisplay.IsComplited())
            {
                UIManager.Instance.hitlistDisplay.Show();
            }
        }
    }
}
