/*
 * Holds a singleton list of PlayerDescriptor profiles loaded from all save slots and reloads it
 * after every create or delete. Profiles are validated, created, renamed and deleted against this
 * list. The current profile is GameManager's GlobalData.LastCeprkanPlayer: creation sets it, and
 * rename and delete act on it. Static events announce creations and deletions after the list is
 * reloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using SydaNex.Save;
using TordeLix.ScriptableObjects;
using System.Linq;
using System;
using SydaNex.Managers;
using GameCreator.Runtime.Common;
using Castle.Core.Internal;


namespace SydaNex.UI
{
    public class ProfileManager : Singleton<ProfileManager>
    {
        private List<PlayerDescriptor> _playerDescriptors;

        /// <summary>
        /// Loads lazily, so access before Awake still triggers a load.
        /// </summary>
        public List<PlayerDescriptor> PlayerDescriptors
        {
            get
            {
                if (_playerDescriptors == null)
                {
                    RefreshPlayersList();
                }
                return _playerDescriptors;
            }
        }

        public bool IsEmpty => PlayerDescriptors.IsNullOrEmpty();
     


        protected override void OnCreate()
        {
            base.OnCreate();
        }
        protected override bool SurviveSceneLoads => false;

        public static Action<PlayerDescriptor> EventOnPlayerCreate;
        public static Action<PlayerDescriptor> EventOnPlayerDelete;


        private void Start()
        {
        }

        private void Awake()
        {
            RefreshPlayersList();
        }

        private void OnDisable()
        {
        }

        public void RefreshPlayersList()
        {
            _playerDescriptors = SaveManagerDRALETO.LoadFromAllSlots<PlayerDescriptor>();
        }



        public static bool IsValidNewPlayerName(string newName)
        {
            // The check ignores case, so with an existing "Nova" the name "nova" is rejected; null
            // and empty names are rejected too.
            return !newName.IsNullOrEmpty() && !Instance.PlayerDescriptors.Select(pd => pd.Name?.ToLower()).Contains(newName?.ToLower());
        }

        public bool RenamePlayer(string newName)
        {
            var player = GameManager.Instance.GlobalData.LastCeprkanPlayer;
            if (player == null)
            {
                Printer.Warning("When updating the player name, there should be a selected player, this is strange!");
                return false;
            }

            if (IsValidNewPlayerName(newName))
            {
                player.Name = newName;
                return true;
            }

            Printer.Error("Problem with updating name");
            return false;
        }

        /// <summary>
        /// Deletes the save slot, reloads the list, then raises EventOnPlayerDelete with the
        /// descriptor captured before deletion; it returns true in every case.
        /// </summary>
        public bool DeletePlayer()
        {
            var player = GameManager.Instance.GlobalData.LastCeprkanPlayer;
            SaveManagerDRALETO.DeletePlayerSlot();
            RefreshPlayersList();
            EventOnPlayerDelete?.Invoke(player);
            return true;
        }

        private void CreateTestPlayers()
        {
            // for fun purposes for now :)
            string[] names = { "Nova", "", "Nova", "Orin", "Tala", "Vexa", "Quill", "Rook", "Juno", "Pip" };

            Printer.Info("REMOVE FOR PRODUCTION: I will create some players so next time they will be visible!");
            foreach (var name in names)
            {
                CreatePlayer(name);
            }
            RefreshPlayersList();
        }

        /// <summary>
        /// True when no loaded profile already uses this slot number.
        /// </summary>
        private bool IsValidNewPlayerSlot(int slot)
        {
            return !PlayerDescriptors.Select(pd => pd.SaveSlot).Contains(slot);
        }

        private void Update()
        {

        }

        public bool CreateDefaultPlayer()
        {
            return CreatePlayer("Pip");
        }

        public bool CreatePlayer(string name)
        { 

            // The slot comes from the save manager, and CreatePlayer(name, slot) still rejects it
            // if a loaded profile holds it.
            var slot = SaveManagerDRALETO.GetFirstAvailableSlot();
            return CreatePlayer(name, slot);
        }

        /// <summary>
        /// Both checks must pass. The new descriptor becomes the current player before the list is
        /// reloaded and EventOnPlayerCreate fires, so listeners find it in GlobalData.
        /// </summary>
        private bool CreatePlayer(string name, int slot) 
        {
            if (IsValidNewPlayerName(name) && IsValidNewPlayerSlot(slot))
            {
                PlayerDescriptor player = new PlayerDescriptor(name, slot);
                GameManager.Instance.GlobalData.LastCeprkanPlayer = player;
                Printer.Info($"Player created {player}");
                RefreshPlayersList();

                EventOnPlayerCreate?.Invoke(player);
                return true;
            }

            Printer.Error("Unable to create a player because of bad nam or slot");
            return false;
        }
    }
}
