/*
 * Recolors the scene from a list of themes: the chosen theme's colors go into shared materials,
 * and UpdateDefendencies copies material colors on into UI elements. NextTheme walks a shuffled
 * list of theme indices and reshuffles when it runs past the end. When CameraUtils exists, the
 * material swap happens between a fade out and a fade in of its fade image; otherwise it is
 * immediate.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun
{
    public class ThemeManager : MonoBehaviour
    {
        [SerializeField]
        private Material _backgroundMaterial = null;
        [SerializeField]
        private Material _platformBottomMaterial = null;
        [SerializeField]
        private Material _platformTopMaterial = null;
        [SerializeField]
        private Material _common = null;
        public ThemeColors[] _allThemes;
        [SerializeField]
        private int _currentThemeIndex;
        public List<int> _shuffledThemeIndexes;
        [SerializeField]
        private int _currentShuffleIndex;
        public static ThemeManager Instance;

        private void Awake()
        {
            ThemeManager.Instance = this;
            this.FillShuffleIndexes();
        }

        private void Start()
        {
            // Run in Start, after every Awake, so UIManager.Instance can be read; it shows the
            // materials' current colors without applying a theme.
            this.UpdateDefendencies();
        }

        private void FillShuffleIndexes()
        {
            this._shuffledThemeIndexes.Clear();
            int i = 0;
            while (i < this._allThemes.Length)
            {
                this._shuffledThemeIndexes.Add(i);
                i++;
            }
            // Starting at Count makes the first NextTheme shuffle: with 4 themes the index goes to
            // 5, past the end, so the list is shuffled and index 0 is used.
            this._currentShuffleIndex = this._shuffledThemeIndexes.Count;
        }

        private void ShuffleThemes()
        {
            Util.ShuffleList(ref this._shuffledThemeIndexes);
        }

        public void NextTheme()
        {
            this._currentShuffleIndex++;
            if (this._currentShuffleIndex >= this._shuffledThemeIndexes.Count)
            {
                this.ShuffleThemes();
                this._currentShuffleIndex = 0;
            }
            this.SwitchTheme(this._shuffledThemeIndexes[this._currentShuffleIndex]);
        }

        private void UpdateDefendencies()
        {
            Color backgroundMaterialColor = this._backgroundMaterial.color;
            // Color is a struct, so this edits a copy; the text takes the background color while
            // keeping its own alpha.
            backgroundMaterialColor.a = UIManager.Instance.levelDisplay.levelText.color.a;
            UIManager.Instance.levelDisplay.levelText.color = backgroundMaterialColor;
            this._common.SetColor("_FogColor", this._backgroundMaterial.color);
            // The same hue at saturation 0.1 and full value gives a pale tint for the flash image.
            Color.RGBToHSV(backgroundMaterialColor, out float h, out float s, out float v);
            s = 0.1f;
            v = 1f;
            backgroundMaterialColor = Color.HSVToRGB(h, s, v);
            backgroundMaterialColor.a = CameraUtils.Instance.flashImage.color.a;
            CameraUtils.Instance.flashImage.color = backgroundMaterialColor;
            backgroundMaterialColor = this._platformTopMaterial.GetColor("_MainColor");
            backgroundMaterialColor.a = UIManager.Instance.levelDisplay.levelFiller.color.a;
            UIManager.Instance.levelDisplay.levelFiller.color = backgroundMaterialColor;
            UIManager.Instance.screenEnd.SetColors(backgroundMaterialColor);
            UIManager.Instance.scoreDisplay.SetColor(backgroundMaterialColor);
        }

        public void UpdateCurrentTheme()
        {
            this.SwitchTheme(this._currentThemeIndex);
        }

        public void SwitchTheme(int index)
        {
            // The index must lie within _allThemes, since ChangeColors uses it directly.
            this._currentThemeIndex = index;
            this.FadeCamera();
        }

        private void FadeCamera()
        {
            if (CameraUtils.Instance == null)
            {
                this.ChangeColors();
                return;
            }
            Color backgroundMaterialColor = this._backgroundMaterial.color;
            backgroundMaterialColor.a = CameraUtils.Instance.fadeImage.color.a;
            // Tinted with the background color still in place before the swap, keeping the image's
            // current alpha.
            CameraUtils.Instance.fadeImage.color = backgroundMaterialColor;
            CameraUtils.Instance.FadeOut(this.OnCameraFadeOut);
        }

        private void OnCameraFadeOut()
        {
            this.ChangeColors();
            CameraUtils.Instance.FadeIn(this.OnCameraFadeIn);
        }

        private void OnCameraFadeIn()
        {
        }

        private void ChangeColors()
        {
            // Edits material assets, so every renderer sharing them changes at once.
            this._backgroundMaterial.SetColor("_Color", this._allThemes[this._currentThemeIndex].backgroundColor);
            this._platformBottomMaterial.SetColor("_FogColor", this._allThemes[this._currentThemeIndex].backgroundColor);
            this._platformTopMaterial.SetColor("_FogColor", this._allThemes[this._currentThemeIndex].backgroundColor);
            this._platformBottomMaterial.SetColor("_MainColor", this._allThemes[this._currentThemeIndex].platformBottomColor);
            this._platformTopMaterial.SetColor("_MainColor", this._allThemes[this._currentThemeIndex].platformTopColor);
            this.UpdateDefendencies();
        }
    }

    /// <summary>
    /// Serializable so the themes array can be edited in the Inspector.
    /// </summary>
    [Serializable]
    public class ThemeColors
    {
        public Color backgroundColor;
        public Color platformBottomColor;
        public Color platformTopColor;
    }
}
