/*
 * Runs a level as a chain of rounds on platforms that alternate left and right. SetupGame places
 * the player's platform, each StartRound adds a platform with a new enemy (or the level's boss
 * last), and OnRoundStart walks the player across a generated path to the previous one. Shot
 * results come back through OnPlayerShootComplite, OnEnemyDeath, OnBossDeath and OnPlayerDeath,
 * which decide whether the target fires back, the next round starts or the game ends. The
 * platforms list is the shared state: its count picks the side, the hand and the path endpoints,
 * and ClearGame empties it before Replay rebuilds the level.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MoreMountains.NiceVibrations;

namespace Com.LorraRel.HitGun
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance = null;
        [SerializeField] private GameObject[] _enemyPrefabs;
        [SerializeField] private GameObject[] _playerPrefabs;

        /// <summary>
        /// Position in _shuffledEnemyIndexes of the enemy most recently handed out by NextEnemy.
        /// </summary>
        private int _currentEnemyIndex;

        [SerializeField] CameraFollow cameraFollow;
        [SerializeField] ScriptableLevel[] levels;

        [SerializeField] private float _worldHeight;
        /// <summary>
        /// Level index in use for this run; the CurrentLevel setter writes it and PlayerPrefs
        /// together, while the getter reads only PlayerPrefs.
        /// </summary>
        [SerializeField] private int _currentLevel;

        public bool isDelay;

        public int CurrentLevel
        {
            get
            {
                return PlayerPrefs.GetInt("currentLevel", 0);
            }
            set
            {
                _currentLevel = value;
                PlayerPrefs.SetInt("currentLevel", _currentLevel);
            }
        }

        public Player player;
        public Enemy enemy;
        public Boss boss;
        public List<Platform> platforms;
        public List<Platform> platformPaths;
        [SerializeField] private Transform _platformsContainer;
        [SerializeField] private Transform _platformPathsContainer;

        /// <summary>
        /// Shuffle bag of prefab indexes: NextEnemy walks through it and reshuffles at the end, so
        /// every enemy prefab appears once before any repeats.
        /// </summary>
        private List<byte> _shuffledEnemyIndexes = new List<byte>();

        /// <summary>
        /// Rounds left in the level, with the boss counted as one; SetupGame sets it, deaths lower
        /// it, and StartRound spawns the boss when it reaches 1.
        /// </summary>
        [SerializeField]
        private int remainingEnemies = 2;
        /// <summary>
        /// Value of remainingEnemies at level start, used for the level display's totals.
        /// </summary>
        private int _maxEnemies;
        [SerializeField] private float _moveDuration;
        public AnimationCurve moveCurveY;
        public AnimationCurve rotationCurve;
        [SerializeField] private Vector3 _worldLeft = new Vector3(-1f, 0f, -1f);
        [SerializeField] private Vector3 _worldRight = new Vector3(-1f, 0f, 1f);
        /// <summary>
        /// Range of the random gap between platform edges, copied from the level in SetupGame.
        /// </summary>
        float minPlatformDistance;
        float maxPlatformDistance;

        public List<Bullet> bullets = new List<Bullet>();

        public MeshFilter aimMesh;

        private Vector3 _cameraStartPosition;


        [SerializeField] private GameObject _cashPrefab;
        [SerializeField] private float _rightRotation;
        [SerializeField] private float _leftRotation;

        /// <summary>
        /// Count of consecutive perfect shots; _lastPerfectCount holds its value at the previous
        /// shot completion, so OnPlayerShootComplite can tell whether the last shot added to it.
        /// </summary>
        private int _perfectCount;
        private int _lastPerfectCount;

        public int bestScore;

        private void Awake()
        {
            Instance = this;
            Application.targetFrameRate = 60;

            // Saved so Replay can put the camera back after the follow camera has moved it.
            _cameraStartPosition = Camera.main.transform.position;

            _shuffledEnemyIndexes.Clear();

            for (int i = 0; i < _enemyPrefabs.Length; i++)
            {
                _shuffledEnemyIndexes.Add((byte)i);
            }
            // Starts past the end, so the first NextEnemy shuffles before it picks.
            _currentEnemyIndex = _shuffledEnemyIndexes.Count;
        }

        private void Start()
        {
            // The saved level must be in _currentLevel before the hitlist lookup below, which
            // indexes levels with it.
            _currentLevel = CurrentLevel;
            SetupGame(_currentLevel);

            HitlistManager.Instance.Setup(levels[_currentLevel]);

            UIManager.Instance.cashDisplay.Setup();
            UIManager.Instance.cashDisplay.Show();
        }

        private void IncreaseLevel()
        {
            // Wraps to the first level after the last one: with 5 levels, index 4 becomes 0.
            // Writing through CurrentLevel also saves the value.
            CurrentLevel = (_currentLevel + 1) % levels.Length;
        }

        public void SetupGame(int gameLevel)
        {
            UIManager.Instance.scoreDisplay.Setup(bestScore);
            UIManager.Instance.scoreDisplay.Hide();

            // Adds one extra round for the boss: an enemyCount of 3 gives 4, so three regular
            // enemies are fought and StartRound spawns the boss when 1 is left.
            remainingEnemies = levels[gameLevel].enemyCount + 1;
            _maxEnemies = remainingEnemies;

            minPlatformDistance = levels[gameLevel].minPlatformDistance;
            maxPlatformDistance = levels[gameLevel].maxPlatformDistance;

            UIManager.Instance.levelDisplay.Setup(gameLevel + 1);
            UIManager.Instance.levelDisplay.Show();
            UIManager.Instance.levelDisplay.UpdateDisplay(_maxEnemies, _maxEnemies - remainingEnemies);

            // The player's platform comes first and carries no enemy; OnGameSetup runs once its
            // rise tween ends.
            NextPlatform(SpawnPlayer(), false, OnGameSetup);
        }

        public void DropCash(Vector3 startPosition)
        {
            var cash = Instantiate(_cashPrefab).GetComponent<Cash>();
            cash.Drop(1, startPosition);
        }

        private void ResetPerfect()
        {
            _perfectCount = 0;
            _lastPerfectCount = 0;
        }

        /// <summary>
        /// Builds a row of small path platforms across the gap between two platforms' edges, along
        /// first's forward direction, and returns them followed by second, ready for a character's
        /// Move. Example: a 5-unit edge gap with gap+width of 2 gives 2 tiles centred 1.5 and 3.5
        /// units past first's edge, then second, so the row sits centred in the gap. A gap shorter
        /// than one step yields only second.
        /// </summary>
        public Platform[] GetPath(Platform first, Platform second)
        {
            if (platformPaths == null)
            {
                platformPaths = new List<Platform>();
            }

            Platform[] path;

            Vector3 pos1 = first.transform.position;
            Vector3 pos2 = second.transform.position;
            pos1.y = first.maxY;
            pos2.y = second.maxY;
            float distance = Vector3.Distance(pos1, pos2);
            // Subtracting both half widths turns the distance between centres into the gap between
            // edges.
            distance -= (first.transform.localScale.x / 2f) + (second.transform.localScale.x / 2f);
            float pathPlatformDefaultDistance = PlatformGenerator.Instance.pathPlatformGap + PlatformGenerator.Instance.pathPlatformWidth;
            // Truncation keeps only whole steps; the start position below splits the leftover
            // evenly between both ends.
            int pathLength = (int)(distance / pathPlatformDefaultDistance);
            path = new Platform[pathLength + 1];

            Vector3 startPos = pos1 + first.transform.forward * ((distance - ((pathLength - 1) * pathPlatformDefaultDistance)) / 2f + first.transform.localScale.x / 2f);
            Vector3 pathPlatformScale = new Vector3(PlatformGenerator.Instance.pathPlatformWidth, 1f, PlatformGenerator.Instance.pathPlatformWidth);
            startPos.y = 0;

            for (int i = 0; i < path.Length - 1; i++)
            {
                Platform newPlatform = PlatformGenerator.Instance.CreatePathPlatform(startPos, first.transform.rotation, pathPlatformScale);
                newPlatform.transform.parent = _platformPathsContainer;
                path[i] = newPlatform;
                // Tracked so DestroyAllPlatforms removes these with the rest of the level.
                platformPaths.Add(newPlatform);
                startPos += first.transform.forward * pathPlatformDefaultDistance;
            }

            path[path.Length - 1] = second;

            return path;
        }

        private void OnGameSetup()
        {
            // Detaches the player so it no longer follows its platform's transform.
            player.transform.parent = null;
            UIManager.Instance.screenMain.Show();
        }

        public void StartGame()
        {
            UIManager.Instance.scoreDisplay.Show();
            UIManager.Instance.screenMain.Hide();

            // The perfect-shot streak starts from zero for the new run.
            ResetPerfect();

            UIManager.Instance.levelDisplay.Setup(_currentLevel + 1);
            UIManager.Instance.levelDisplay.Show();

            // Reports use 1-based level numbers, matching what the screen shows.
            AnalyticsManager.Instance.ReportLevelStart(_currentLevel + 1);
            AnalyticsManager.Instance.ReportSelectedGun(player.gun.gunName);

            StartRound();
        }

        public void EndGame(bool levelComplited = false)
        {
            player.isControllable = false;

            if (levelComplited == true)
            {
                AnalyticsManager.Instance.ReportLevelComplete(_currentLevel + 1);
                // The completed level is reported before the index moves on, and IncreaseLevel
                // must run before Replay so that SetupGame builds the next level.
                IncreaseLevel();
                ThemeManager.Instance.NextTheme();

                HitlistManager.Instance.CheckHitlist();

                Replay();
            }
            else
            {
                // On failure the display currently showing is hidden first (the boss display once
                // a boss exists), and the end screen opens after that.
                if (boss != null)
                {
                    UIManager.Instance.bossDisplay.Hide(() => { UIManager.Instance.screenEnd.Show(bestScore, _currentLevel + 1); });
                }
                else
                {
                    UIManager.Instance.levelDisplay.Hide(() => { UIManager.Instance.screenEnd.Show(bestScore, _currentLevel + 1); });
                }
            }
        }

        public void StartRound()
        {
            // Here the total leaves out the boss round, unlike the first update in SetupGame.
            UIManager.Instance.levelDisplay.UpdateDisplay(_maxEnemies - 1, _maxEnemies - remainingEnemies);

            // One remaining means only the boss round is left.
            if (remainingEnemies == 1)
            {
                // The boss is spawned only once, on a new platform, after its name card has been
                // shown.
                if (boss == null)
                {
                    UIManager.Instance.levelDisplay.Hide(() =>
                    {
                        UIManager.Instance.bossDisplay.UpdateDisplay(1f, 1f, false);
                        UIManager.Instance.bossDisplay.Show(levels[_currentLevel].boss.bossName, () =>
                        {
                            NextPlatform(SpawnBoss(), true);
                            OnRoundStart();
                        });
                    });
                }
                else
                {
                    // A boss that is still alive after being hit gets an empty new platform, and
                    // OnRoundStart moves it there.
                    NextPlatform(null, true);
                    OnRoundStart();
                }
            }
            else
            {
                NextPlatform(SpawnEnemy(), true);
                OnRoundStart();
            }
        }

        private void OnRoundStart()
        {
            // The platform count picks the hand: 2 platforms (the first round) give Left, 3 give
            // Right, and it keeps alternating as the platforms alternate sides.
            player.SwitchHand((platforms.Count - 2) % 2 == 0 ? HandType.Left : HandType.Right);      // first shoot with back(swap)hand

            // With only the player's platform and the first enemy's, nobody has to walk, so
            // control is given at once.
            if (platforms.Count - 1 == 1)
            {
                EnablePlayer();
            }
            else
            {
                // The boss walks from its old platform to the newest one unless it is already
                // standing there.
                if (boss != null && boss.isAlive && boss.transform.position != platforms[platforms.Count - 1].transform.position)
                {
                    boss.Move(GetPath(platforms[platforms.Count - 2], platforms[platforms.Count - 1]), Quaternion.Euler(0f, -platforms[platforms.Count - 3].transform.eulerAngles.y, 0f));
                }
                // The player walks from its platform to the one the last enemy stood on;
                // EnablePlayer runs after both the move and the turn have finished.
                player.Move(GetPath(platforms[platforms.Count - 3], platforms[platforms.Count - 2]), player.GetStartRotation(platforms[platforms.Count - 2].transform.rotation), EnablePlayer);
            }
        }

        public void Replay()
        {
            ClearGame();
            // Put back before SetupGame so the follow camera starts every level from the same
            // place.
            Camera.main.transform.position = _cameraStartPosition;
            SetupGame(_currentLevel);
        }

        public void EndRound()
        {
            // Characters are unparented so they are not moved or destroyed along with the
            // platforms.
            if (player != null)
            {
                player.transform.parent = null;
            }

            if (enemy != null)
            {
                enemy.transform.parent = null;
            }

            if (boss != null)
            {
                boss.transform.parent = null;
            }

            // Zero remaining means the boss is dead: the player walks to the boss's platform, and
            // LevelComplited runs on arrival.
            if (remainingEnemies > 0)
            {
                StartRound();
            }
            else
            {
                UIManager.Instance.bossDisplay.Hide();
                player.Move(GetPath(platforms[platforms.Count - 2], platforms[platforms.Count - 1]), Quaternion.Euler(0f, 45f, 0f), LevelComplited);
            }
        }

        public void OnPerfectShot()
        {
            // Each perfect shot raises the streak shown on screen; OnPlayerShootComplite decides
            // whether the streak continues.
            _perfectCount++;
            CameraUtils.Instance.Flash();
            CameraUtils.Instance.Shake();
            UIManager.Instance.perfectShotDisplay.Show(_perfectCount);

            MMVibrationManager.Haptic(HapticTypes.Success);
        }

        public void ChangePlayerGun(GameObject gunPrefab)
        {
            player.gunPrefab = gunPrefab;
            player.CreateGun();
        }

        public void ChangePlayerSkin(byte skinIndex)
        {
            // The new body takes the old one's place and gun, then is set up as SpawnPlayer does.
            var newPlayer = Instantiate(_playerPrefabs[skinIndex]).GetComponent<Player>();
            newPlayer.transform.parent = player.transform.parent;
            newPlayer.transform.position = player.transform.position;
            newPlayer.transform.rotation = player.transform.rotation;
            newPlayer.gunPrefab = player.gunPrefab;
            Destroy(player.gameObject);
            player = newPlayer;
            player.CreateGun();
            player.MakeAlive();
        }

        private void EnablePlayer()
        {
            if (player.enabled == false)
            {
                player.enabled = true;
            }

            player.Aim(platforms[platforms.Count - 2].transform.eulerAngles.y);
            player.isControllable = true;
        }

        public void OnPlayerShootComplite()
        {
            // If no perfect shot came since the last completion, the streak breaks: perfect,
            // perfect, normal shows 1, then 2, and then the count starts over at 0.
            if (_perfectCount == _lastPerfectCount)
            {
                ResetPerfect();
            }
            else
            {
                _lastPerfectCount = _perfectCount;
            }

            // The target fires back only while it is alive and the player's shot missed; a hit, or
            // no living target, ends the round instead.
            if (enemy != null && enemy.isAlive && player.hasHitedEnemy == false)
            {
                enemy.AimToPlayer(player.transform.position);
                enemy.Shoot();
            }
            else if (boss != null && boss.isAlive && player.hasHitedEnemy == false)
            {
                boss.AimToPlayer(player.transform.position);
                boss.Shoot();
            }
            else
            {
                EndRound();
            }
        }

        public void OnEnemyDeath()
        {
            // EndRound checks this count to choose between another round and the end of the level.
            remainingEnemies--;
        }

        public void OnBossDeath()
        {
            // Set to zero whatever the count was, so EndRound finishes the level once the boss
            // falls.
            remainingEnemies = 0;
        }

        public void OnPlayerDeath()
        {
            AnalyticsManager.Instance.ReportLevelFail(_currentLevel + 1);
            MMVibrationManager.Haptic(HapticTypes.Failure);

            // The best score is raised only here, on the player's death.
            if (UIManager.Instance.scoreDisplay.currentScore > bestScore)
            {
                bestScore = UIManager.Instance.scoreDisplay.currentScore;
            }
            EndGame();
        }

        public GameObject NextEnemy()
        {
            _currentEnemyIndex++;                                           // check if we use all elements of currnet shuffled array
            if (_currentEnemyIndex >= _shuffledEnemyIndexes.Count)
            {
                Util.ShuffleList(ref _shuffledEnemyIndexes);
                _currentEnemyIndex = 0;
            }

            // Every prefab is used once per cycle through the shuffled order.
            return _enemyPrefabs[_shuffledEnemyIndexes[_currentEnemyIndex]];
        }

        private void LevelComplited()
        {
            // The camera frames only the final platform during the 2-second pause.
            SetCameraTargets(new Transform[1] { platforms[platforms.Count - 1].transform });
            // Invoke finds the method by its name string, so renaming EndSuccesfully would break
            // this call.
            Invoke("EndSuccesfully", 2f);
        }

        private void EndSuccesfully()
        {
            EndGame(true);
        }

        private Transform SpawnPlayer()
        {
            // The player object is reused across levels: DestroyPlayer only deactivates it, and
            // this reactivates it, re-arms it and revives it at the origin before NextPlatform
            // parents it.
            player.gameObject.SetActive(true);
            player.transform.position = Vector3.zero;
            player.transform.rotation = Quaternion.identity;
            player.CreateGun();
            player.MakeAlive();

            return player.transform;
        }

        private Transform SpawnEnemy()
        {
            var newEnemy = Instantiate(NextEnemy());
            enemy = newEnemy.GetComponent<Enemy>();
            newEnemy.transform.position = Vector3.zero;
            newEnemy.transform.rotation = Quaternion.identity;
            enemy.CreateGun();
            // Enemies fire one shot per turn, whatever the prefab's gun is set to.
            enemy.gun.shootCount = 1;
            enemy.MakeAlive();

            return enemy.transform;
        }

        private Transform SpawnBoss()
        {
            var newEnemy = Instantiate(levels[_currentLevel].boss.gameObject);
            // This local variable shadows the boss field until it is assigned at the end.
            var boss = newEnemy.GetComponent<Boss>();
            newEnemy.transform.position = Vector3.zero;
            newEnemy.transform.rotation = Quaternion.identity;
            boss.CreateGun();
            boss.gun.shootCount = 1;
            boss.MakeAlive();
            this.boss = boss;

            return boss.transform;
        }

        public void AddScore(bool wasPerfect)
        {
            // Points scale with the 1-based level and double on a perfect shot: level index 2
            // gives 3, or 6 if the shot was perfect.
            int score = (_currentLevel + 1) * (wasPerfect == true ? 2 : 1);
            UIManager.Instance.scoreDisplay.AddScore(score);
        }

        public void AddCash(int cashAmount)
        {
            UIManager.Instance.cashDisplay.AddCash(cashAmount);
        }

        /// <summary>
        /// Creates the next platform beside the previous one on the other side, parents the given
        /// character onto it, retargets the camera and starts the platform's rise.
        /// </summary>
        private void NextPlatform(Transform attachedTransform, bool isEnemy, TweenCallback callback = null)
        {
            float platformWidth = PlatformGenerator.Instance.platformScale;
            float distance = 0;
            Vector3 startPos = Vector3.zero;
            Quaternion startRotation = Quaternion.Euler(0f, _leftRotation, 0f);
            Vector3 scale = new Vector3(platformWidth, 1f, platformWidth);

            if (platforms == null)
            {
                platforms = new List<Platform>();
            }

            int platformsCount = platforms.Count;

            // Even counts (2, 4, ...) go along _worldRight and odd counts along _worldLeft; the
            // very first platform stays at the origin with _leftRotation.
            if (platformsCount != 0 && platformsCount % 2 == 0)
            {
                // Adding half of each width makes the random value the gap between the two edges:
                // widths of 2 and 2 with a roll of 3 put the centres 5 apart.
                distance = platforms[platformsCount - 1].transform.localScale.x / 2f + (platformWidth / 2f) + Random.Range(minPlatformDistance, maxPlatformDistance);
                startPos = platforms[platformsCount - 1].transform.position + _worldRight * distance;
                startRotation = Quaternion.Euler(0f, _leftRotation, 0f);

            }
            else if (platformsCount != 0 && platformsCount % 2 != 0)
            {
                distance = platforms[platformsCount - 1].transform.localScale.x / 2f + (platformWidth / 2f) + Random.Range(minPlatformDistance, maxPlatformDistance);
                startPos = platforms[platformsCount - 1].transform.position + _worldLeft * distance;
                startRotation = Quaternion.Euler(0f, _rightRotation, 0f);
            }

            // Every platform is created at height zero.
            startPos.y = 0;

            Platform platform = PlatformGenerator.Instance.CreatePlatform(startPos, startRotation, scale);
            platforms.Add(platform);
            platform.transform.parent = _platformsContainer;
            if (attachedTransform != null)
            {
                attachedTransform.parent = platform.transform;
                attachedTransform.localPosition = Vector3.zero;
                // An enemy faces against the previous platform's forward, and the player faces its
                // own platform's forward. isEnemy is passed only once the player's platform
                // exists, so Count - 2 is a valid index.
                attachedTransform.forward = isEnemy == true ? -platforms[platforms.Count - 2].transform.forward : platform.transform.forward;
            }

            UpdateCameraTargets();

            if (callback != null)
            {
                // 0.6 is the rise duration; the callback, when one is given, runs after the rise.
                platform.Move(0.6f, callback);
            }
            else
            {
                platform.Move(0.6f);
            }
        }

        private void OnPlatfromSpawn()
        {

        }

        public void SetCameraTargets(Transform[] targets)
        {
            cameraFollow.m_Targets = targets;
        }

        /// <summary>
        /// Frames the two newest platforms and needs at least one in the list. The null checks skip
        /// platforms Unity has already destroyed.
        /// </summary>
        public void UpdateCameraTargets()
        {
            List<Transform> targets = new List<Transform>();

            if (platforms[platforms.Count - 1] != null)
            {
                targets.Add(platforms[platforms.Count - 1].transform);
            }

            if (platforms.Count > 1 && platforms[platforms.Count - 2] != null)
            {
                targets.Add(platforms[platforms.Count - 2].transform);
            }

            cameraFollow.m_Targets = targets.ToArray();
        }

        public void ClearGame()
        {
            // Camera targets are cleared first, and the player is detached before the platforms
            // are destroyed.
            UIManager.Instance.bossDisplay.Hide();

            ClearCameraTargets();
            DestroyPlayer();
            DestroyAllEnemies();
            DestroyAllBullets();
            DestroyAllPlatforms();
        }

        private void ClearCameraTargets()
        {
            cameraFollow.m_Targets = new Transform[0];
        }

        private void DestroyPlayer()
        {
            // Unparenting before DestroyAllPlatforms keeps the player from being destroyed with
            // its platform; it is only deactivated so that SpawnPlayer can reuse it.
            player.transform.parent = null;

            if (player.gameObject.activeInHierarchy)
            {
                player.gameObject.SetActive(false);
            }
        }

        private void DestroyAllEnemies()
        {
            if (enemy != null)
            {
                Destroy(enemy.gameObject);
                enemy = null;
            }

            if (boss != null)
            {
                Destroy(boss.gameObject);
                boss = null;
            }
        }

        private void DestroyAllBullets()
        {
            foreach (var bullet in bullets)
            {
                // Unity reports destroyed objects as null, so bullets that are already gone are
                // skipped.
                if (bullet != null)
                {
                    Destroy(bullet.gameObject);
                }
            }

            bullets.Clear();
        }

        private void DestroyAllPlatforms()
        {
            if (platforms != null)
            {
                foreach (var platform in platforms)
                {
                    if (platform != null)
                    {
                        Destroy(platform.gameObject);
                    }
                }
            }

            if (platformPaths != null)
            {
                foreach (var platform in platformPaths)
                {
                    if (platform != null)
                    {
                        Destroy(platform.gameObject);
                    }
                }
            }

            // NextPlatform and GetPath create fresh lists on demand once these are null.
            platforms = null;
            platformPaths = null;
        }
    }
}
