/*
 * Lazily loads the NeonBallsDB asset from Unity resources and builds cached, keyed views of its
 * language, pokemon and upgrade rows. Every getter follows the same pattern. The first call builds
 * a KeyRepository from the loaded data and stores it in a static field, and later calls return
 * that same object. The stage, page and random-weight views are built from GetPokemons, so they
 * share its loaded rows. No locking is done, so two threads calling a getter at once could each
 * build a repository.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Core.Prefs;
using Assets.Game.Tools;
using Assets.GameIntegration.Core;
using Assets.GameIntegration.GoogleSheets;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;


namespace Assets.GameIntegration.GoogleSheets.NeonBallsDB
{
    public class DataBase
    {
        public const int MaxUpradeLevel = 4;

        private static DataBaseInternal _instance;

        /// <summary>
        /// Loads the asset at the resources path DataBases/NeonBallsDB on first use. If
        /// Resources.Load finds nothing it returns null, the field stays null, and the next access
        /// tries the load again.
        /// </summary>
        public static DataBaseInternal Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = UnityEngine.Resources
                        .Load<DataBaseInternal>("DataBases/NeonBallsDB");
                }

                return _instance;
            }
        }

        private static KeyRepository<LanguageContract, LanguageItemType> _languageItems;

        /// <summary>
        /// Keys language rows by the lowercased name of their Type, so a member named PlayButton is
        /// found under playbutton, and callers holding a text key must lowercase it too. It builds
        /// its repository from its own LoadData call rather than reusing GetLanguageItems.
        /// </summary>
        public static KeyRepository<LanguageContract, string> GetStringLanguageItems()
        {
            if (_stringLangItems == null)
            {
                _stringLangItems =
                    new KeyRepository<LanguageContract, string>(Instance.LoadData<LanguageContract>(),
                        p => p.Type.ToString().ToLower());
            }

            return _stringLangItems;
        }

        public static KeyRepository<LanguageContract, LanguageItemType> GetLanguageItems()
        {
            if (_languageItems == null)
            {
                _languageItems =
                    new KeyRepository<LanguageContract, LanguageItemType>(Instance.LoadData<LanguageContract>(),
                        p => p.Type);
            }

            return _languageItems;
        }

        private static KeyRepository<PokemonContract, int> _pokemonPages;

        /// <summary>
        /// Holds pokemon whose Stage is not a multiple of GamePrefs.LevelsPerPage. With 10 levels
        /// per page, stages 7 and 21 land here while 20 goes to GetPokemonPages. A LevelsPerPage of
        /// zero would make the modulo throw.
        /// </summary>
        public static KeyRepository<PokemonContract, int> GetPokemonStages()
        {
            if (_pokemonStages == null)
            {
                _pokemonStages =
                    new KeyRepository<PokemonContract, int>(GetPokemons().GetValues().Where(p => p.Stage % GamePrefs.LevelsPerPage != 0),
                        p => p.Stage);
            }

            return _pokemonStages;
        }


        private static KeyRepository<PokemonContract, int> _pokemonStages;

        /// <summary>
        /// Complement of GetPokemonStages: only stages that divide evenly by LevelsPerPage,
        /// including stage 0. Each pokemon therefore lands in exactly one of the two views.
        /// </summary>
        public static KeyRepository<PokemonContract, int> GetPokemonPages()
        {
            if (_pokemonPages == null)
            {
                _pokemonPages =
                    new KeyRepository<PokemonContract, int>(GetPokemons().GetValues().Where(p => p.Stage % GamePrefs.LevelsPerPage == 0),
                        p => p.Stage);
            }

            return _pokemonPages;
        }


        private static KeyRepository<PokemonContract, PokemonType> _pokemons;

        private static KeyRepository<PrefsRandomPercentValue, PokemonType> _pokemonRandoms;

        public static KeyRepository<PrefsRandomPercentValue, PokemonType> GetPokemonsRandoms()
        {
            if (_pokemonRandoms == null)
            {
                // Builds one PrefsRandomPercentValue per pokemon, passing its position i in
                // GetPokemons order and its Rare value. Reordering the sheet rows changes the
                // index each type receives.
                var prefs = new Dictionary<PokemonType, PrefsRandomPercentValue>();
                var contracts = GetPokemons().GetValues();
                for (int i = 0; i < contracts.Count; i++)
                {
                    var contract = contracts[i];
                    // Dictionary.Add throws ArgumentException if two rows share a Type, so pokemon
                    // types must be unique. The pref key embeds the type name.
                    prefs.Add(contract.Type, new PrefsRandomPercentValue($"Pokemon{contract.Type}_Random", i,
                        contract.Rare, 10));
                }

                _pokemonRandoms = new KeyRepository<PrefsRandomPercentValue, PokemonType>(prefs);
            }

            return _pokemonRandoms;
        }

        public static KeyRepository<PokemonContract, PokemonType> GetPokemons()
        {
            if (_pokemons == null)
            {
                _pokemons =
                    new KeyRepository<PokemonContract, PokemonType>(Instance.LoadData<PokemonContract>(),
                        p => p.Type);
            }

            return _pokemons;
        }

        private static KeyRepository<UpgradeContract, int> _upgrades;
        private static KeyRepository<LanguageContract, string> _stringLangItems;

        public static KeyRepository<UpgradeContract, int> GetUpgrades()
        {
            if (_upgrades == null)
            {
                _upgrades =
                    new KeyRepository<UpgradeContract, int>(Instance.LoadData<UpgradeContract>(),
                        p => p.Level);
                // The new-player overrides run once, when the cache is first built. The value of
                // GamePrefs.IsNewPlayer at that moment decides them for as long as the cache
                // lives, and the rows are changed in place inside the cached repository.
                if (GamePrefs.IsNewPlayer)
                {
                    foreach (var upgradeContract in _upgrades.GetValues())
                    {
                        // Only levels 2 and 3 change, and only their PuzzleCount and ForcePrice;
                        // every other level and field keeps the loaded values.
                        switch (upgradeContract.Level)
                        {
                            case 2:
                                upgradeContract.PuzzleCount = 250;
                                upgradeContract.ForcePrice = 800;
                                break;
                            case 3:
                                upgradeContract.PuzzleCount = 1250;
                                upgradeContract.ForcePrice = 1500;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            return _upgrades;
        }
    }
}
