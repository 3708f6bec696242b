/*
 * Builds three fixed catalogs of base-game data on demand and caches each in a static field for
 * the rest of the process. Two catalogs are lists of DBObjectData rows. Each row is made from a
 * label, the literal 0, an integer and a path of the form "CatalogObjects/Name:" plus a name. The
 * third catalog is a list of lowercase effect names. The three properties share no state, need no
 * call order and read no input, so every result comes only from the literal rows written here.
 * Each getter hands back its cached list itself, so a caller that adds or removes entries changes
 * what every later reader sees.
 */
using System;
using System.Collections.Generic;

namespace WorldBuilderCS {
    using GUID = System.UInt64;

    /// <summary>
    /// Every member is static, so the class is used through its type name, and an instance would
    /// hold no data of its own.
    /// </summary>
    class BaseGameWorldObjects {

        /// <summary>
        /// Cache behind EnvironmentObjects. Null means not yet built, and once filled it is never
        /// reset or reassigned anywhere in this class.
        /// </summary>
        static List<DBObjectData> mEnvironmentObjects = null;
        /// <summary>
        /// Cache behind Spawners, filled on the first read of that property and kept afterwards.
        /// </summary>
        static List<DBObjectData> mSpawners = null;
        /// <summary>
        /// Cache behind ValidUserFX, independent of the two object caches above.
        /// </summary>
        static List<String> mValidUserFX = null;

        /// <summary>
        /// Builds the list on first read, then returns the same instance on every later read. It
        /// holds 102 rows added in one pass, and insertion order is kept, so each row's index stays
        /// the same between reads unless a caller edits the list.
        /// </summary>
        internal static List<DBObjectData> EnvironmentObjects {
            get {
                // The null test is the only check. Building happens once, on the first read that
                // finds the field null, and every later read goes straight to the return.
                if (mEnvironmentObjects == null) {
                    // The list is assigned to the field before any row is added, so the field is
                    // non-null from here on. If a DBObjectData constructor threw partway through,
                    // later reads would find a partial list and return it without rebuilding.
                    mEnvironmentObjects = new List<DBObjectData>();
                    // Every row passes a label, the literal 0, an integer and a catalog path. The
                    // integer is larger in each row than in the one before, running from 908 here
                    // to 3829 at the end with no repeats, so a new row placed by its integer keeps
                    // the list ascending.
                    mEnvironmentObjects.Add(new DBObjectData("BollardsMetal", 0, 908, "CatalogObjects/Name:BollardsMetal"));
                    mEnvironmentObjects.Add(new DBObjectData("WaterTower", 0, 909, "CatalogObjects/Name:WaterTower"));
                    mEnvironmentObjects.Add(new DBObjectData("LightingOutdoorStreetBasic", 0, 912, "CatalogObjects/Name:LightingOutdoorStreetBasic"));
                    mEnvironmentObjects.Add(new DBObjectData("RockGraniteSmoothL01", 0, 913, "CatalogObjects/Name:RockGraniteSmoothL01"));
                    mEnvironmentObjects.Add(new DBObjectData("RockGraniteSmoothL02", 0, 914, "CatalogObjects/Name:RockGraniteSmoothL02"));
                    mEnvironmentObjects.Add(new DBObjectData("RockGraniteSmoothL03", 0, 915, "CatalogObjects/Name:RockGraniteSmoothL03"));
                    mEnvironmentObjects.Add(new DBObjectData("RockGraniteXL01", 0, 916, "CatalogObjects/Name:RockGraniteXL01"));
                    mEnvironmentObjects.Add(new DBObjectData("RockGraniteXL02", 0, 917, "CatalogObjects/Name:RockGraniteXL02"));
                    mEnvironmentObjects.Add(new DBObjectData("RockGraniteXL03", 0, 918, "CatalogObjects/Name:RockGraniteXL03"));
                    // Label and path name differ here: the label reads FountainLarge while the
                    // path ends in FountainPlaza, so neither can be rebuilt from the other. The
                    // same holds for the country street light row and the science dome row.
                    mEnvironmentObjects.Add(new DBObjectData("FountainLarge", 0, 927, "CatalogObjects/Name:FountainPlaza"));
                    mEnvironmentObjects.Add(new DBObjectData("LightingOutdoorStreetCountry1", 0, 1154, "CatalogObjects/Name:StreetLightCountry"));
                    mEnvironmentObjects.Add(new DBObjectData("LightHouse", 0, 1157, "CatalogObjects/Name:LightHouse"));
                    mEnvironmentObjects.Add(new DBObjectData("TerrainDistant", 0, 1225, "CatalogObjects/Name:TerrainDistant"));
                    mEnvironmentObjects.Add(new DBObjectData("CASRoom", 0, 1358, "CatalogObjects/Name:CASRoom"));
                    mEnvironmentObjects.Add(new DBObjectData("FountainScience", 0, 1761, "CatalogObjects/Name:FountainScience"));
                    mEnvironmentObjects.Add(new DBObjectData("FountainModern", 0, 1982, "CatalogObjects/Name:FountainModern"));
                    mEnvironmentObjects.Add(new DBObjectData("SignBillboard", 0, 1996, "CatalogObjects/Name:SignBillboard"));
                    // Letter case is kept exactly as written. NbhWallStone_rail starts with an
                    // upper-case N while the next row starts with a lower-case one, and in both
                    // rows the label matches its path name character for character.
                    mEnvironmentObjects.Add(new DBObjectData("NbhWallStone_rail", 0, 2183, "CatalogObjects/Name:NbhWallStone_rail"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhWallStone_post", 0, 2184, "CatalogObjects/Name:nbhWallStone_post"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhGuardRailCurveIn", 0, 2264, "CatalogObjects/Name:nbhGuardRailCurveIn"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhGuardRailCurveOut", 0, 2265, "CatalogObjects/Name:nbhGuardRailCurveOut"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhGuardRailStraightLong", 0, 2266, "CatalogObjects/Name:nbhGuardRailStraightLong"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhGuardRailStraightShort", 0, 2276, "CatalogObjects/Name:nbhGuardRailStraightShort"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhPierPylons", 0, 2277, "CatalogObjects/Name:nbhPierPylons"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachArch", 0, 2278, "CatalogObjects/Name:nbhRockBeachArch"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachXLargeA", 0, 2280, "CatalogObjects/Name:nbhRockBeachXLargeA"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachLargeA", 0, 2281, "CatalogObjects/Name:nbhRockBeachLargeA"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachLargeB", 0, 2282, "CatalogObjects/Name:nbhRockBeachLargeB"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachMediumA", 0, 2283, "CatalogObjects/Name:nbhRockBeachMediumA"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachMediumB", 0, 2284, "CatalogObjects/Name:nbhRockBeachMediumB"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachSmallA", 0, 2285, "CatalogObjects/Name:nbhRockBeachSmallA"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachSmallB", 0, 2286, "CatalogObjects/Name:nbhRockBeachSmallB"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachSmallC", 0, 2287, "CatalogObjects/Name:nbhRockBeachSmallC"));
                    mEnvironmentObjects.Add(new DBObjectData("SchoolBell", 0, 2293, "CatalogObjects/Name:SchoolBell"));
                    mEnvironmentObjects.Add(new DBObjectData("DinerDumpster", 0, 2327, "CatalogObjects/Name:DinerDumpster"));
                    // The rockMountain rows form one unbroken run of integers, 2368 to 2377, one
                    // per row in the order listed.
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainWaterfall", 0, 2368, "CatalogObjects/Name:rockMountainWaterfall"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainXLarge", 0, 2369, "CatalogObjects/Name:rockMountainXLarge"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainLargeA", 0, 2370, "CatalogObjects/Name:rockMountainLargeA"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainLargeB", 0, 2371, "CatalogObjects/Name:rockMountainLargeB"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainMediumA", 0, 2372, "CatalogObjects/Name:rockMountainMediumA"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainMediumB", 0, 2373, "CatalogObjects/Name:rockMountainMediumB"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainMediumC", 0, 2374, "CatalogObjects/Name:rockMountainMediumC"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainSmallA", 0, 2375, "CatalogObjects/Name:rockMountainSmallA"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainSmallB", 0, 2376, "CatalogObjects/Name:rockMountainSmallB"));
                    mEnvironmentObjects.Add(new DBObjectData("rockMountainSmallC", 0, 2377, "CatalogObjects/Name:rockMountainSmallC"));
                    mEnvironmentObjects.Add(new DBObjectData("SculptureSignDiner", 0, 2458, "CatalogObjects/Name:SculptureSignDiner"));
                    mEnvironmentObjects.Add(new DBObjectData("hayBaleRound", 0, 2535, "CatalogObjects/Name:hayBaleRound"));
                    mEnvironmentObjects.Add(new DBObjectData("hayBaleSquare", 0, 2536, "CatalogObjects/Name:hayBaleSquare"));
                    mEnvironmentObjects.Add(new DBObjectData("hayBalesStacked", 0, 2537, "CatalogObjects/Name:hayBalesStacked"));
                    mEnvironmentObjects.Add(new DBObjectData("silo", 0, 2538, "CatalogObjects/Name:silo"));
                    mEnvironmentObjects.Add(new DBObjectData("RadioTower", 0, 2555, "CatalogObjects/Name:RadioTower"));
                    mEnvironmentObjects.Add(new DBObjectData("clockCity", 0, 2579, "CatalogObjects/Name:clockCity"));
                    mEnvironmentObjects.Add(new DBObjectData("ScienceDome", 0, 2734, "CatalogObjects/Name:ScienceLabDome"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhFenceSplitrail", 0, 2871, "CatalogObjects/Name:nbhFenceSplitrail"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhFenceSplitrailPost", 0, 2872, "CatalogObjects/Name:nbhFenceSplitrailPost"));
                    mEnvironmentObjects.Add(new DBObjectData("SculptureRockLandscapeRoundMedium", 0, 2949, "CatalogObjects/Name:SculptureRockLandscapeRoundMedium"));
                    mEnvironmentObjects.Add(new DBObjectData("SculptureRockLandscapeRoundSmall", 0, 2950, "CatalogObjects/Name:SculptureRockLandscapeRoundSmall"));
                    mEnvironmentObjects.Add(new DBObjectData("SculptureRockLandscapeSquare", 0, 2951, "CatalogObjects/Name:SculptureRockLandscapeSquare"));
                    mEnvironmentObjects.Add(new DBObjectData("SculptureRockLandscapeVertical", 0, 2952, "CatalogObjects/Name:SculptureRockLandscapeVertical"));
                    mEnvironmentObjects.Add(new DBObjectData("SculptureRockLandscapeHorizontal", 0, 2953, "CatalogObjects/Name:SculptureRockLandscapeHorizontal"));
                    mEnvironmentObjects.Add(new DBObjectData("FirePitValue", 0, 2977, "CatalogObjects/Name:FirePitValue"));
                    mEnvironmentObjects.Add(new DBObjectData("BarnWDoor", 0, 3157, "CatalogObjects/Name:BarnWDoor"));
                    mEnvironmentObjects.Add(new DBObjectData("SculptureUmbrellaBeach", 0, 3186, "CatalogObjects/Name:SculptureUmbrellaBeach"));
                    mEnvironmentObjects.Add(new DBObjectData("SignNbhd_traditional", 0, 3232, "CatalogObjects/Name:SignNbhd_traditional"));
                    mEnvironmentObjects.Add(new DBObjectData("SignNbhd_beach", 0, 3233, "CatalogObjects/Name:SignNbhd_beach"));
                    mEnvironmentObjects.Add(new DBObjectData("SignNbhd_contemporary", 0, 3234, "CatalogObjects/Name:SignNbhd_contemporary"));
                    mEnvironmentObjects.Add(new DBObjectData("SignNbhd_country", 0, 3235, "CatalogObjects/Name:SignNbhd_country"));
                    mEnvironmentObjects.Add(new DBObjectData("SignNbhd_mission", 0, 3236, "CatalogObjects/Name:SignNbhd_mission"));
                    mEnvironmentObjects.Add(new DBObjectData("airStrip", 0, 3253, "CatalogObjects/Name:airStrip"));
                    mEnvironmentObjects.Add(new DBObjectData("launchPad", 0, 3255, "CatalogObjects/Name:launchPad"));
                    mEnvironmentObjects.Add(new DBObjectData("SignNbhd_Modern", 0, 3257, "CatalogObjects/Name:SignNbhd_Modern"));
                    mEnvironmentObjects.Add(new DBObjectData("RoadSewer", 0, 3307, "CatalogObjects/Name:RoadSewer"));
                    mEnvironmentObjects.Add(new DBObjectData("SatelliteDish", 0, 3352, "CatalogObjects/Name:SatelliteDish"));
                    mEnvironmentObjects.Add(new DBObjectData("FireHydrant", 0, 3353, "CatalogObjects/Name:FireHydrant"));
                    mEnvironmentObjects.Add(new DBObjectData("SculptureSignCemetary", 0, 3358, "CatalogObjects/Name:SculptureSignCemetary"));
                    mEnvironmentObjects.Add(new DBObjectData("SignWelcome", 0, 3389, "CatalogObjects/Name:SignWelcome"));
                    mEnvironmentObjects.Add(new DBObjectData("WaterBuoy", 0, 3390, "CatalogObjects/Name:WaterBuoy"));
                    mEnvironmentObjects.Add(new DBObjectData("SignBillboard1", 0, 3448, "CatalogObjects/Name:SignBillboard1"));
                    mEnvironmentObjects.Add(new DBObjectData("SignBillboard2", 0, 3449, "CatalogObjects/Name:SignBillboard2"));
                    mEnvironmentObjects.Add(new DBObjectData("SignBillboard4", 0, 3450, "CatalogObjects/Name:SignBillboard2"));
                    mEnvironmentObjects.Add(new DBObjectData("SignBillboard3", 0, 3451, "CatalogObjects/Name:SignBillboard3"));
                    mEnvironmentObjects.Add(new DBObjectData("WindmillFarm", 0, 3486, "CatalogObjects/Name:WindmillFarm"));
                    mEnvironmentObjects.Add(new DBObjectData("RoadGrateDrain", 0, 3503, "CatalogObjects/Name:RoadGrateDrain"));
                    // The seven signTraffic rows also take an unbroken run, 3555 to 3561, each
                    // pairing a label with the identical path name.
                    mEnvironmentObjects.Add(new DBObjectData("signTraffic_curvedLeft", 0, 3555, "CatalogObjects/Name:signTraffic_curvedLeft"));
                    mEnvironmentObjects.Add(new DBObjectData("signTraffic_crossing", 0, 3556, "CatalogObjects/Name:signTraffic_crossing"));
                    mEnvironmentObjects.Add(new DBObjectData("signTraffic_curvedRight", 0, 3557, "CatalogObjects/Name:signTraffic_curvedRight"));
                    mEnvironmentObjects.Add(new DBObjectData("signTraffic_curvedRoad", 0, 3558, "CatalogObjects/Name:signTraffic_curvedRoad"));
                    mEnvironmentObjects.Add(new DBObjectData("signTraffic_schoolCrossing", 0, 3559, "CatalogObjects/Name:signTraffic_schoolCrossing"));
                    mEnvironmentObjects.Add(new DBObjectData("signTraffic_speed", 0, 3560, "CatalogObjects/Name:signTraffic_speed"));
                    mEnvironmentObjects.Add(new DBObjectData("signTraffic_yield", 0, 3561, "CatalogObjects/Name:signTraffic_yield"));
                    // Only letter case separates label and path name here (RugPoolMosaic against
                    // rugPoolMosaic), and the next row does the same with the flagpole. An ordinal
                    // string comparison treats each such pair as different strings.
                    mEnvironmentObjects.Add(new DBObjectData("RugPoolMosaic", 0, 3582, "CatalogObjects/Name:rugPoolMosaic"));
                    mEnvironmentObjects.Add(new DBObjectData("FlagpoleCheap", 0, 3591, "CatalogObjects/Name:flagpoleCheap"));
                    mEnvironmentObjects.Add(new DBObjectData("FlagpoleExpensive", 0, 3592, "CatalogObjects/Name:FlagpoleExpensive"));
                    mEnvironmentObjects.Add(new DBObjectData("rockPetroglyphs", 0, 3628, "CatalogObjects/Name:rockPetroglyphs"));
                    mEnvironmentObjects.Add(new DBObjectData("rockSimhenge", 0, 3648, "CatalogObjects/Name:rockSimhenge"));
                    mEnvironmentObjects.Add(new DBObjectData("rockSimhengeSingleRock", 0, 3660, "CatalogObjects/Name:rockSimhengeSingleRock"));
                    mEnvironmentObjects.Add(new DBObjectData("MineEntrance", 0, 3746, "CatalogObjects/Name:MineEntrance"));
                    mEnvironmentObjects.Add(new DBObjectData("nbhRockBeachCliff", 0, 3748, "CatalogObjects/Name:nbhRockBeachCliff"));
                    mEnvironmentObjects.Add(new DBObjectData("RockBeachXLargeTall", 0, 3788, "CatalogObjects/Name:RockBeachXLargeTall"));
                    // The three treePano rows close the list with 3827 to 3829, the largest
                    // integers in it.
                    mEnvironmentObjects.Add(new DBObjectData("treePanoA", 0, 3827, "CatalogObjects/Name:treePanoA"));
                    mEnvironmentObjects.Add(new DBObjectData("treePanoB", 0, 3828, "CatalogObjects/Name:treePanoB"));
                    mEnvironmentObjects.Add(new DBObjectData("treePanoSlope", 0, 3829, "CatalogObjects/Name:treePanoSlope"));
                }
                // Returns the shared instance, not a copy. On the second and later reads no rows
                // are added, so the list keeps its 102 rows unless a caller has changed it.
                return mEnvironmentObjects;
            }
        }

        /// <summary>
        /// Uses the same build-once pattern as EnvironmentObjects, with 67 rows whose second
        /// argument is also always 0. Labels here are free text with spaces, hyphens, slashes and
        /// parentheses, while path names are separate identifiers. As a result, label order and
        /// path-name numbering do not line up.
        /// </summary>
        internal static List<DBObjectData> Spawners {
            get {
                // Same lazy check as the other properties. Reading Spawners never builds the
                // environment list, and reading that list never builds this one.
                if (mSpawners == null) {
                    mSpawners = new List<DBObjectData>();
                    // The integers also rise strictly through this list, from 1727 to 4652, with
                    // gaps between groups. The thirteen SeedSpawner rows take the unbroken run
                    // 1727 to 1739, and their labels equal their path names.
                    mSpawners.Add(new DBObjectData("SeedSpawnerCommon1", 0, 1727, "CatalogObjects/Name:SeedSpawnerCommon1"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerCommon2", 0, 1728, "CatalogObjects/Name:SeedSpawnerCommon2"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerCommon3", 0, 1729, "CatalogObjects/Name:SeedSpawnerCommon3"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerCommon4", 0, 1730, "CatalogObjects/Name:SeedSpawnerCommon4"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerUncommon1", 0, 1731, "CatalogObjects/Name:SeedSpawnerUncommon1"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerUncommon2", 0, 1732, "CatalogObjects/Name:SeedSpawnerUncommon2"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerUncommon3", 0, 1733, "CatalogObjects/Name:SeedSpawnerUncommon3"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerRare1", 0, 1734, "CatalogObjects/Name:SeedSpawnerRare1"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerRare2", 0, 1735, "CatalogObjects/Name:SeedSpawnerRare2"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerRare3", 0, 1736, "CatalogObjects/Name:SeedSpawnerRare3"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerSpecial1", 0, 1737, "CatalogObjects/Name:SeedSpawnerSpecial1"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerSpecial2", 0, 1738, "CatalogObjects/Name:SeedSpawnerSpecial2"));
                    mSpawners.Add(new DBObjectData("SeedSpawnerSpecial3", 0, 1739, "CatalogObjects/Name:SeedSpawnerSpecial3"));
                    // From this row on, the label adds a hyphenated suffix to the path name. For
                    // example, FishingSpawner1-OceanCommon1 points at path name FishingSpawner1,
                    // and the suffix exists only in the label.
                    mSpawners.Add(new DBObjectData("FishingSpawner1-OceanCommon1", 0, 2143, "CatalogObjects/Name:FishingSpawner1"));
                    mSpawners.Add(new DBObjectData("FishingSpawner2-OceanCommon2", 0, 2144, "CatalogObjects/Name:FishingSpawner2"));
                    mSpawners.Add(new DBObjectData("FishingSpawner3-OceanUncommon1", 0, 2580, "CatalogObjects/Name:FishingSpawner3"));
                    mSpawners.Add(new DBObjectData("FishingSpawner4-OceanUncommon2", 0, 2581, "CatalogObjects/Name:FishingSpawner4"));
                    mSpawners.Add(new DBObjectData("FishingSpawner5-OceanRare", 0, 2582, "CatalogObjects/Name:FishingSpawner5"));
                    mSpawners.Add(new DBObjectData("FishingSpawner6-LakeCommon1", 0, 2583, "CatalogObjects/Name:FishingSpawner6"));
                    mSpawners.Add(new DBObjectData("FishingSpawner7-LakeCommon2", 0, 2584, "CatalogObjects/Name:FishingSpawner7"));
                    mSpawners.Add(new DBObjectData("FishingSpawner8-LakeUncommon1", 0, 2585, "CatalogObjects/Name:FishingSpawner8"));
                    mSpawners.Add(new DBObjectData("FishingSpawner9-LakeUncommon2", 0, 2586, "CatalogObjects/Name:FishingSpawner9"));
                    mSpawners.Add(new DBObjectData("FishingSpawner10-LakeRare", 0, 2587, "CatalogObjects/Name:FishingSpawner10"));
                    mSpawners.Add(new DBObjectData("FishingSpawner11-RobotFish", 0, 2588, "CatalogObjects/Name:FishingSpawner11"));
                    mSpawners.Add(new DBObjectData("FishingSpawner12-DeathFish", 0, 2589, "CatalogObjects/Name:FishingSpawner12"));
                    // Label order and path numbering are independent here. Gold, at 3172, points
                    // to RgmSpawner3, while the Iron/Silver/Gold row before it, at 3171, points to
                    // RgmSpawner4.
                    mSpawners.Add(new DBObjectData("Metal Spawner - Iron", 0, 3000, "CatalogObjects/Name:RgmSpawner1"));
                    mSpawners.Add(new DBObjectData("Metal Spawner - Silver", 0, 3170, "CatalogObjects/Name:RgmSpawner2"));
                    mSpawners.Add(new DBObjectData("Metal Spawner - Iron/Silver/Gold", 0, 3171, "CatalogObjects/Name:RgmSpawner4"));
                    mSpawners.Add(new DBObjectData("Metal Spawner - Gold", 0, 3172, "CatalogObjects/Name:RgmSpawner3"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Low 2", 0, 3238, "CatalogObjects/Name:InsectSpawner4"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Low 1", 0, 3239, "CatalogObjects/Name:InsectSpawner3"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Monarchs (Level 2)", 0, 3240, "CatalogObjects/Name:InsectSpawner2"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Moths (Level 1)", 0, 3241, "CatalogObjects/Name:InsectSpawner1"));
                    // The gem rows run 3294 to 3300 while their path suffixes go 6, 7, 4, 5, 2, 3,
                    // 1. Finding a row by path name therefore means searching on the path, not
                    // relying on position.
                    mSpawners.Add(new DBObjectData("Gem Spawner - High", 0, 3294, "CatalogObjects/Name:Gem_Spawner_6"));
                    mSpawners.Add(new DBObjectData("Gem Spawner - Epic", 0, 3295, "CatalogObjects/Name:Gem_Spawner_7"));
                    mSpawners.Add(new DBObjectData("Gem Spawner - Medium 1", 0, 3296, "CatalogObjects/Name:Gem_Spawner_4"));
                    mSpawners.Add(new DBObjectData("Gem Spawner - Medium 2", 0, 3297, "CatalogObjects/Name:Gem_Spawner_5"));
                    mSpawners.Add(new DBObjectData("Gem Spawner - Low 5", 0, 3298, "CatalogObjects/Name:Gem_Spawner_2"));
                    mSpawners.Add(new DBObjectData("Gem Spawner - Low 3", 0, 3299, "CatalogObjects/Name:Gem_Spawner_3"));
                    mSpawners.Add(new DBObjectData("Gem Spawner - Aqua", 0, 3300, "CatalogObjects/Name:Gem_Spawner_1"));
                    mSpawners.Add(new DBObjectData("Metal Spawner - Palladium", 0, 3301, "CatalogObjects/Name:RgmSpawner5"));
                    mSpawners.Add(new DBObjectData("Metal Spawner - Plutonium", 0, 3302, "CatalogObjects/Name:RgmSpawner6"));
                    mSpawners.Add(new DBObjectData("Meteor Spawner - Huge", 0, 3303, "CatalogObjects/Name:Meteor_Spawner_4"));
                    mSpawners.Add(new DBObjectData("Meteor Spawner - Small", 0, 3304, "CatalogObjects/Name:Meteor_Spawner_1"));
                    mSpawners.Add(new DBObjectData("Meteor Spawner - Medium", 0, 3305, "CatalogObjects/Name:Meteor_Spawner_2"));
                    mSpawners.Add(new DBObjectData("Meteor Spawner - Small/Medium", 0, 3306, "CatalogObjects/Name:Meteor_Spawner_3"));
                    // For the next nineteen rows, through Butterfly Spawner - High 2, the path
                    // name is the label with each space turned into an underscore. For example,
                    // "Beetle Spawner - Roaches (1)" becomes "Beetle_Spawner_-_Roaches_(1)", with
                    // hyphen and parentheses kept.
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Roaches (1)", 0, 3332, "CatalogObjects/Name:Beetle_Spawner_-_Roaches_(1)"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Japanese (3)", 0, 3333, "CatalogObjects/Name:Beetle_Spawner_-_Japanese_(3)"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Water (4)", 0, 3334, "CatalogObjects/Name:Beetle_Spawner_-_Water_(4)"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - High 1", 0, 3335, "CatalogObjects/Name:Butterfly_Spawner_-_High_1"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Spotted (8)", 0, 3336, "CatalogObjects/Name:Beetle_Spawner_-_Spotted_(8)"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Kite (Level 10)", 0, 3337, "CatalogObjects/Name:Butterfly_Spawner_-_Kite_(Level_10)"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Lightning Bugs (5)", 0, 3338, "CatalogObjects/Name:Beetle_Spawner_-_Lightning_Bugs_(5)"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Epic", 0, 3339, "CatalogObjects/Name:Butterfly_Spawner_-_Epic"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - All", 0, 3340, "CatalogObjects/Name:Beetle_Spawner_-_All"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Rainbow (10)", 0, 3341, "CatalogObjects/Name:Beetle_Spawner_-_Rainbow_(10)"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Med 2", 0, 3342, "CatalogObjects/Name:Butterfly_Spawner_-_Med_2"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Trilobite (9)", 0, 3343, "CatalogObjects/Name:Beetle_Spawner_-_Trilobite_(9)"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Med 1", 0, 3344, "CatalogObjects/Name:Butterfly_Spawner_-_Med_1"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Zebra (Level 9)", 0, 3345, "CatalogObjects/Name:Butterfly_Spawner_-_Zebra_(Level_9)"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Ladybugs (2)", 0, 3346, "CatalogObjects/Name:Beetle_Spawner_-_Ladybugs_(2)"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Rhino (6)", 0, 3347, "CatalogObjects/Name:Beetle_Spawner_-_Rhino_(6)"));
                    mSpawners.Add(new DBObjectData("Beetle Spawner - Stag (7)", 0, 3348, "CatalogObjects/Name:Beetle_Spawner_-_Stag_(7)"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - Silver (Level 8)", 0, 3349, "CatalogObjects/Name:Butterfly_Spawner_-_Silver_(Level_8)"));
                    mSpawners.Add(new DBObjectData("Butterfly Spawner - High 2", 0, 3350, "CatalogObjects/Name:Butterfly_Spawner_-_High_2"));
                    // The last two rows jump to 4651 and 4652 and return to the hyphen-suffix
                    // label form of the earlier fishing rows. FishingSpawner13-LakeLargeInactive,
                    // for instance, points at FishingSpawner13.
                    mSpawners.Add(new DBObjectData("FishingSpawner13-LakeLargeInactive", 0, 4651, "CatalogObjects/Name:FishingSpawner13"));
                    mSpawners.Add(new DBObjectData("FishingSpawner14-OceanLargeInactive", 0, 4652, "CatalogObjects/Name:FishingSpawner14"));
                }
                // Returns the shared list, 67 rows after the first build, with no copy made per
                // call.
                return mSpawners;
            }
        }

        /// <summary>
        /// Build-once list of 36 effect names, all lowercase, all distinct and in ordinal
        /// alphabetical order. Contains on a List&lt;string&gt; uses string's default equality,
        /// which is ordinal and case-sensitive, so "Rainbow" would not match "rainbow".
        /// </summary>
        internal static List<String> ValidUserFX {
            get {
                // The same lazy check as above. This field is separate from the object caches, so
                // reading ValidUserFX never builds either object list.
                if (mValidUserFX == null) {
                    mValidUserFX = new List<string>();
                    // These are bare names with no "CatalogObjects/Name:" prefix, unlike the
                    // object catalogs. Of the first eighteen, oceansurf comes in five variants and
                    // the rapids names in four.
                    mValidUserFX.Add("birdsflock");
                    mValidUserFX.Add("geeseflying");
                    mValidUserFX.Add("hotairballoon");
                    mValidUserFX.Add("jettrailfx");
                    mValidUserFX.Add("meteorshower");
                    mValidUserFX.Add("oceansurf");
                    mValidUserFX.Add("oceansurfreduced");
                    mValidUserFX.Add("oceansurfsimple");
                    mValidUserFX.Add("oceansurfsplash");
                    mValidUserFX.Add("oceansurfsplashsmall");
                    mValidUserFX.Add("rainbow");
                    mValidUserFX.Add("rapidsnorock");
                    mValidUserFX.Add("rapidsrock");
                    mValidUserFX.Add("rapidswaternarrow");
                    mValidUserFX.Add("rapidswaterwide");
                    mValidUserFX.Add("sailboat");
                    mValidUserFX.Add("seagullsfx");
                    mValidUserFX.Add("waterbuoy");
                    // The eighteen waterfall names form a grid of variants 1, 2 and 3, each in
                    // med, short and tall forms, each with and without a splash suffix, giving 3 ×
                    // 3 × 2 = 18. A form added without its splash twin would break that pattern.
                    mValidUserFX.Add("waterfall_1_med");
                    mValidUserFX.Add("waterfall_1_medsplash");
                    mValidUserFX.Add("waterfall_1_short");
                    mValidUserFX.Add("waterfall_1_shortsplash");
                    mValidUserFX.Add("waterfall_1_tall");
                    mValidUserFX.Add("waterfall_1_tallsplash");
                    mValidUserFX.Add("waterfall_2_med");
                    mValidUserFX.Add("waterfall_2_medsplash");
                    mValidUserFX.Add("waterfall_2_short");
                    mValidUserFX.Add("waterfall_2_shortsplash");
                    mValidUserFX.Add("waterfall_2_tall");
                    mValidUserFX.Add("waterfall_2_tallsplash");
                    mValidUserFX.Add("waterfall_3_med");
                    mValidUserFX.Add("waterfall_3_medsplash");
                    mValidUserFX.Add("waterfall_3_short");
                    mValidUserFX.Add("waterfall_3_shortsplash");
                    mValidUserFX.Add("waterfall_3_tall");
                    mValidUserFX.Add("waterfall_3_tallsplash");
                }
                // Returns the shared list of 36 names. A name a caller adds here appears to every
                // later reader of this property.
                return mValidUserFX;
            }
        }
    }
}
