/*
 * Applies the graphics settings stored at the Player level to the engine. Reload applies them in
 * order: resolution, tier, then either the stored quality level or one chosen by the optimizer,
 * and finally post-processing. Each step checks its stored index and keeps the engine's current
 * value when the index is out of range. Post-processing is passed to an Initializer found in the
 * scene.
 */
using System;
using System.Linq;
using GameCreator.Runtime.Common;
using SydaNex.Save;
using SydaNex.Settings;
using SydaNex.Util;
using UnityEngine;
using UnityEngine.Rendering;

namespace SydaNex.GraphicsManagement
{
    /// <summary>
    /// Applies the player's graphics settings (resolution, tier, quality level, post-processing) to the engine.
    /// </summary>
    public class GraphicsService : Singleton<GraphicsService>
    {
        public const int DEFAULT_TIER_INDEX = 2;

        /// <summary>
        /// One entry per quality level of the QualitySettings
        /// </summary>
        public static int[] QualityLevels => Enumerable.Range(0, QualitySettings.names.Length).ToArray();

        /// <summary>
        /// The tier setting is an index into the enum's values, in their declared order.
        /// </summary>
        public static GraphicsTier[] Tiers => (GraphicsTier[])Enum.GetValues(typeof(GraphicsTier));

        public Resolution[] Resolutions => Screen.resolutions;

        /// <summary>
        /// Read again on every access, so each Load uses whatever the settings hold at that moment.
        /// </summary>
        private SettingsData SettingsData => SettingsManager.GetSettingsData(SettingsManager.Level.Player);

        public bool PostProcessing => SettingsData.GraphicsPostProcessing;

        public bool IsValidResolution(int index) => index >= 0 && index < Resolutions.Length;

        public bool IsValidTier(int index) => index >= 0 && index < Tiers.Length;

        public bool IsValidQualityLevel(int index) => index >= 0 && index < QualityLevels.Length;

        public void Reload()
        {
            LoadResolution();
            LoadTier();

            // With the optimizer on, the stored quality level is ignored.
            if (SettingsData.GraphicsOptimizer)
            {
                LoadOptimizedQualityLevel();
            }
            else
            {
                LoadQualityLevel();
            }

            LoadPostProcessing();
        }

        public void LoadResolution()
        {
            int index = SettingsData.GraphicsResolution;
            if (!IsValidResolution(index))
            {
                Printer.Warning(gameObject, $"Invalid resolution index {index}, keeping the current resolution");
                return;
            }

            Resolution resolution = Resolutions[index];
            // The stored setting is an index into Screen.resolutions, not a width and height, and
            // the current full-screen mode is kept.
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreenMode);
            Printer.Info(gameObject, $"Resolution set to {resolution.width}x{resolution.height}");
        }

        public void LoadTier()
        {
            int index = SettingsData.GraphicsTier;
            if (!IsValidTier(index))
            {
                Printer.Warning(gameObject, $"Invalid graphics tier index {index}, keeping the current tier");
                return;
            }

            Graphics.activeTier = Tiers[index];
            Printer.Info(gameObject, $"Graphics tier set to {Graphics.activeTier}");
        }

        public void LoadQualityLevel()
        {
            int level = SettingsData.GraphicsQualityLevel;
            if (!IsValidQualityLevel(level))
            {
                Printer.Warning(gameObject, $"Invalid quality level {level}, keeping the current quality");
                return;
            }

            // Passing true also applies the expensive changes of the new quality level.
            QualitySettings.SetQualityLevel(level, true);
            Printer.Info(gameObject, $"Quality level set to {QualitySettings.names[level]}");
        }

        private void LoadOptimizedQualityLevel()
        {
            // A weak GPU gets the lowest index and any other GPU the highest; with six quality
            // levels, that is 0 or 5.
            int level = WeakGPUDetector.IsWeakGPU() ? QualityLevels.First() : QualityLevels.Last();

            QualitySettings.SetQualityLevel(level, true);
            Printer.Info(gameObject, $"Graphics optimizer chose the quality level {QualitySettings.names[level]}");
        }

        public void LoadPostProcessing()
        {
            // The Initializer is searched for on each call; when the scene has none, the
            // post-processing setting is not applied.
            SydaNex.Initializer.Initializer initializer = FindFirstObjectByType<SydaNex.Initializer.Initializer>();
            if (initializer == null)
            {
                return;
            }

            initializer.UpdateAdvancedSettings(PostProcessing);
        }
    }
}
