/*
 * Maps short scene keys to Unity scene asset paths. The table is built once and then shared.
 * List() is the only way in: on its first call it runs Create(), which fills a new dictionary with
 * every key-path pair and only then stores it in the static field. Later calls return that same
 * object without rebuilding it. Keys carry a number prefix that groups each main location with its
 * sub-scenes, and every path points at a .unity file under Assets/scenes.
 */
using System.Collections.Generic;

/// <summary>
/// Because the class is static, once the table is built it stays for the life of the app domain.
/// Nothing here ever clears or rebuilds it after a successful build.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Null means the table has not been built yet, and List() checks exactly this to decide
	/// whether to call Create(). The field also stays null if Create() throws part way through,
	/// because the assignment is its last step.
	/// </summary>
	private static Dictionary<string, string> s_levelsList = null;

	/// <summary>
	/// Builds the whole table in one pass. Keys are matched by the dictionary's default string
	/// comparer, which is ordinal and case-sensitive. So a lookup of "33_ho" does not find the
	/// "33_HO" entry below. Adding a key that is already present makes Dictionary.Add throw
	/// ArgumentException, which would escape through the first List() call. Any new entry must
	/// therefore use a key not already in this list.
	/// </summary>
	private static void Create()
	{
		// The table is filled in a local first, so the stored field never points at a half-filled
		// table. List() hands out either nothing built or the finished dictionary.
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// Each entry maps a key to a path relative to the project root that starts with Assets/
		// and ends in the .unity scene extension. The usual shape is Assets/scenes/<location
		// folder>/<key>.unity. For example, "01_zoom_bed" lives in the 01_princess_room folder.
		dictionary.Add("00_intro", "Assets/scenes/00_intro/00_intro.unity");
		dictionary.Add("01_princess_room", "Assets/scenes/01_princess_room/01_princess_room.unity");
		// Sub-scene keys such as this one and the _zoom_ keys that follow share the number prefix
		// of their main location and sit in its folder. The table stores no parent link and treats
		// every key the same, so this grouping can only be read from the strings themselves.
		dictionary.Add("01_ho", "Assets/scenes/01_princess_room/01_ho.unity");
		dictionary.Add("01_zoom_bed", "Assets/scenes/01_princess_room/01_zoom_bed.unity");
		dictionary.Add("01_zoom_jim", "Assets/scenes/01_princess_room/01_zoom_jim.unity");
		dictionary.Add("01_zoom_map", "Assets/scenes/01_princess_room/01_zoom_map.unity");
		dictionary.Add("01_zoom_panel", "Assets/scenes/01_princess_room/01_zoom_panel.unity");
		dictionary.Add("01_zoom_portrait", "Assets/scenes/01_princess_room/01_zoom_portrait.unity");
		dictionary.Add("01_zoom_powder", "Assets/scenes/01_princess_room/01_zoom_powder.unity");
		dictionary.Add("01_zoom_lock", "Assets/scenes/01_princess_room/01_zoom_lock.unity");
		// A new number prefix starts the next location. The grouping by prefix is only for
		// reading, since Dictionary enumeration order is unspecified and callers cannot rely on
		// it.
		dictionary.Add("02_fireplace", "Assets/scenes/02_fireplace/02_fireplace.unity");
		dictionary.Add("02_zoom_book", "Assets/scenes/02_fireplace/02_zoom_book.unity");
		// Here the folder is named after this key rather than after 02_fireplace, and
		// 02_zoom_window below is placed in the same folder. An entry's folder cannot be worked
		// out from its number prefix.
		dictionary.Add("02_zoom_globe", "Assets/scenes/02_zoom_globe/02_zoom_globe.unity");
		// The key "02_zoom_fire_place" resolves to a file named 02_fire_place.unity. Callers must
		// look paths up by key rather than build them from the key text.
		dictionary.Add("02_zoom_fire_place", "Assets/scenes/02_fireplace/02_fire_place.unity");
		dictionary.Add("02_zoom_window", "Assets/scenes/02_zoom_globe/02_zoom_window.unity");
		dictionary.Add("03_catacomb", "Assets/scenes/03_catacomb/03_catacomb.unity");
		dictionary.Add("03_zoom_hole", "Assets/scenes/03_catacomb/03_zoom_hole.unity");
		dictionary.Add("03_ho", "Assets/scenes/03_catacomb/03_ho.unity");
		dictionary.Add("03_zoom_side_outlet", "Assets/scenes/03_catacomb/03_zoom_side_outlet.unity");
		dictionary.Add("03_zoom_end_pipe", "Assets/scenes/03_catacomb/03_zoom_end_pipe.unity");
		dictionary.Add("03_zoom_bucket", "Assets/scenes/03_catacomb/03_zoom_bucket.unity");
		dictionary.Add("03_zoom_trup", "Assets/scenes/03_catacomb/03_zoom_trup.unity");
		dictionary.Add("04_square", "Assets/scenes/04_square/04_square.unity");
		dictionary.Add("04_zoom_stable", "Assets/scenes/04_square/04_zoom_stable.unity");
		dictionary.Add("04_zoom_door", "Assets/scenes/04_square/04_zoom_door.unity");
		dictionary.Add("04_zoom_signboard", "Assets/scenes/04_square/04_zoom_signboard.unity");
		dictionary.Add("04_zoom_monument", "Assets/scenes/04_square/04_zoom_monument.unity");
		dictionary.Add("04_zoom_plate", "Assets/scenes/04_square/04_zoom_plate.unity");
		dictionary.Add("04_zoom_basket", "Assets/scenes/04_square/04_zoom_basket.unity");
		dictionary.Add("04_zoom_fish", "Assets/scenes/04_square/04_zoom_fish.unity");
		dictionary.Add("04_zoom_CS", "Assets/scenes/04_square/04_zoom_CS.unity");
		dictionary.Add("04_zoom_fail_jim", "Assets/scenes/04_square/04_zoom_fail_jim.unity");
		// Keys with _mg_ get their own folder named after the key, instead of living in the main
		// location's folder. 04_mg_fish is one example.
		dictionary.Add("04_mg_fish", "Assets/scenes/04_mg_fish/04_mg_fish.unity");
		dictionary.Add("05_workshop", "Assets/scenes/05_workshop/05_workshop.unity");
		dictionary.Add("05_zoom_fish", "Assets/scenes/05_workshop/05_zoom_fish.unity");
		dictionary.Add("05_zoom_loading", "Assets/scenes/05_workshop/05_zoom_loading.unity");
		dictionary.Add("05_zoom_window", "Assets/scenes/05_workshop/05_zoom_window.unity");
		dictionary.Add("05_mg_bronelom_constructor", "Assets/scenes/05_mg_bronelom_constructor/05_mg_bronelom_constructor.unity");
		dictionary.Add("06_channel", "Assets/scenes/06_channel/06channel.unity");
		dictionary.Add("06_zoom_buoy", "Assets/scenes/06_channel/06_zoom_buoy.unity");
		dictionary.Add("06_zoom_cellar", "Assets/scenes/06_channel/06_zoom_cellar.unity");
		dictionary.Add("06_zoom_nest", "Assets/scenes/06_channel/06_zoom_nest.unity");
		dictionary.Add("07_fisher", "Assets/scenes/07_fisher/07_fisher.unity");
		dictionary.Add("07_zoom_boat", "Assets/scenes/07_fisher/07_zoom_boat.unity");
		dictionary.Add("07_zoom_barrel", "Assets/scenes/07_fisher/07_zoom_barrel.unity");
		dictionary.Add("07_zoom_key", "Assets/scenes/07_fisher/07_zoom_key.unity");
		dictionary.Add("08_fisher_house", "Assets/scenes/08_fisher_house/08_fisher_house.unity");
		dictionary.Add("08_ho", "Assets/scenes/08_fisher_house/08_ho.unity");
		dictionary.Add("08_zoom_window", "Assets/scenes/08_fisher_house/08_zoom_window.unity");
		dictionary.Add("08_zoom_casket", "Assets/scenes/08_fisher_house/08_zoom_casket.unity");
		dictionary.Add("08_mg_casket", "Assets/scenes/08_mg_casket/08_mg_casket.unity");
		dictionary.Add("08_mg_hatch", "Assets/scenes/08_mg_hatch/08_mg_hatch.unity");
		dictionary.Add("09_gateway", "Assets/scenes/09_gateway/09_gateway.unity");
		dictionary.Add("09_zoom_door", "Assets/scenes/09_gateway/09_zoom_door.unity");
		dictionary.Add("09_zoom_spyglass", "Assets/scenes/09_gateway/09_zoom_spyglass.unity");
		dictionary.Add("09_zoom_propeller", "Assets/scenes/09_gateway/09_zoom_propeller.unity");
		dictionary.Add("09_zoom_winch", "Assets/scenes/09_gateway/09_zoom_winch.unity");
		dictionary.Add("09_zoom_pult", "Assets/scenes/09_gateway/09_zoom_pult.unity");
		dictionary.Add("10_room_caretaker", "Assets/scenes/10_room_caretaker/10_room_caretaker.unity");
		dictionary.Add("10_zoom_cellar", "Assets/scenes/10_room_caretaker/10_zoom_cellar.unity");
		dictionary.Add("10_zoom_scheme", "Assets/scenes/10_room_caretaker/10_zoom_scheme.unity");
		dictionary.Add("10_zoom_control_panel", "Assets/scenes/10_room_caretaker/10_zoom_control_panel.unity");
		dictionary.Add("10_zoom_pin", "Assets/scenes/10_room_caretaker/10_zoom_pin.unity");
		// The file here, zoom_skolopendra.unity, has no number prefix even though its key does.
		// This is another case where only the table gives the real path.
		dictionary.Add("10_zoom_skolopendra", "Assets/scenes/10_room_caretaker/zoom_skolopendra.unity");
		dictionary.Add("10_mg_coach", "Assets/scenes/10_mg_coach/10_mg_coach.unity");
		dictionary.Add("11_water_tower", "Assets/scenes/11_water_tower/11_water_tower.unity");
		dictionary.Add("11_zoom_balloon", "Assets/scenes/11_water_tower/11_zoom_balloon.unity");
		dictionary.Add("11_zoom_ladder", "Assets/scenes/11_water_tower/11_zoom_ladder.unity");
		dictionary.Add("11_zoom_vise", "Assets/scenes/11_water_tower/11_zoom_vise.unity");
		dictionary.Add("12_tank", "Assets/scenes/12_tank/12_tank.unity");
		dictionary.Add("12_zoom_bomb", "Assets/scenes/12_tank/12_zoom_bomb.unity");
		dictionary.Add("12_zoom_hatch", "Assets/scenes/12_tank/12_zoom_hatch.unity");
		dictionary.Add("12_zoom_CS", "Assets/scenes/12_tank/12_zoom_CS.unity");
		dictionary.Add("12_zoom_robot", "Assets/scenes/12_tank/12_zoom_robot.unity");
		dictionary.Add("13_pier", "Assets/scenes/13_pier/13_pier.unity");
		dictionary.Add("13_zoom_grille", "Assets/scenes/13_pier/13_zoom_grille.unity");
		dictionary.Add("13_ho", "Assets/scenes/13_pier/13_ho.unity");
		dictionary.Add("13_zoom_chest", "Assets/scenes/13_pier/13_zoom_chest.unity");
		dictionary.Add("13_zoom_buoy", "Assets/scenes/13_pier/13_zoom_buoy.unity");
		dictionary.Add("13_zoom_dragon", "Assets/scenes/13_pier/13_zoom_dragon.unity");
		dictionary.Add("13_zoom_powderbag", "Assets/scenes/13_pier/13_zoom_powderbag.unity");
		dictionary.Add("14_rock_passage", "Assets/scenes/14_rock_passage/14_rock_passage.unity");
		dictionary.Add("14_zoom_grille", "Assets/scenes/14_rock_passage/14_zoom_grille.unity");
		dictionary.Add("14_zoom_logjam", "Assets/scenes/14_rock_passage/14_zoom_logjam.unity");
		dictionary.Add("15_blockhouse", "Assets/scenes/15_blockhouse/15_blockhouse.unity");
		dictionary.Add("16_phone", "Assets/scenes/16_phone/16_phone.unity");
		dictionary.Add("16_zoom_phone", "Assets/scenes/16_phone/16_zoom_phone.unity");
		dictionary.Add("16_mg_cypher", "Assets/scenes/16_mg_cypher/16_mg_cypher.unity");
		dictionary.Add("17_canyon", "Assets/scenes/17_canyon/17_canyon.unity");
		dictionary.Add("17_zoom_toolbox", "Assets/scenes/17_canyon/17_zoom_toolbox.unity");
		dictionary.Add("18_entrance_tower", "Assets/scenes/18_entrance_tower/18_entrance_tower.unity");
		dictionary.Add("18_ho", "Assets/scenes/18_entrance_tower/18_ho.unity");
		dictionary.Add("19_smithy", "Assets/scenes/19_smithy/19_smithy.unity");
		dictionary.Add("19_zoom_horn", "Assets/scenes/19_smithy/19_zoom_horn.unity");
		dictionary.Add("19_zoom_banch", "Assets/scenes/19_smithy/19_zoom_banch.unity");
		dictionary.Add("20_tower", "Assets/scenes/20_tower/20_tower.unity");
		dictionary.Add("21_mountain_road", "Assets/scenes/21_mountain_road/21_mountain_road.unity");
		dictionary.Add("21_zoom_boiler", "Assets/scenes/21_mountain_road/21_zoom_boiler.unity");
		dictionary.Add("21_zoom_tube", "Assets/scenes/21_mountain_road/21_zoom_tube.unity");
		dictionary.Add("22_entrance_base", "Assets/scenes/22_entrance_base/22_entrance_base.unity");
		dictionary.Add("22_zoom_airship", "Assets/scenes/22_entrance_base/22_zoom_airship.unity");
		dictionary.Add("22_zoom_lock", "Assets/scenes/22_entrance_base/22_zoom_lock.unity");
		dictionary.Add("22_zoom_binocular", "Assets/scenes/22_entrance_base/22_zoom_binocular.unity");
		dictionary.Add("23_venting", "Assets/scenes/23_venting/23_venting.unity");
		dictionary.Add("23_zoom_hatch", "Assets/scenes/23_venting/23_zoom_hatch.unity");
		dictionary.Add("23_zoom_medicchest", "Assets/scenes/23_venting/23_zoom_medicchest.unity");
		dictionary.Add("23_zoom_propeller", "Assets/scenes/23_venting/23_zoom_propeller.unity");
		dictionary.Add("24_security_room", "Assets/scenes/24_security_room/24_security_room.unity");
		dictionary.Add("24_mg_snake", "Assets/scenes/24_mg_snake/24_mg_snake.unity");
		dictionary.Add("25_control_panel", "Assets/scenes/25_control_panel/25_control_panel.unity");
		dictionary.Add("25_zoom_pult", "Assets/scenes/25_control_panel/25_zoom_pult.unity");
		dictionary.Add("26_theater", "Assets/scenes/26_theater/26_theater.unity");
		dictionary.Add("26_zoom_tribune", "Assets/scenes/26_theater/26_zoom_tribune.unity");
		dictionary.Add("27_roofs", "Assets/scenes/27_roofs/27_roofs.unity");
		dictionary.Add("28_enterpot", "Assets/scenes/28_enterpot/28_enterpot.unity");
		dictionary.Add("28_zoom_pipes", "Assets/scenes/28_enterpot/28_zoom_pipes.unity");
		dictionary.Add("28_zoom_chest", "Assets/scenes/28_enterpot/28_zoom_chest.unity");
		dictionary.Add("28_zoom_agregat", "Assets/scenes/28_enterpot/28_zoom_agregat.unity");
		dictionary.Add("28_zoom_door_lock", "Assets/scenes/28_enterpot/28_zoom_door_lock.unity");
		dictionary.Add("28_mg_secret", "Assets/scenes/28_mg_secret/28_mg_secret.unity");
		dictionary.Add("29_main_desk", "Assets/scenes/29_main_desk/29_main_desk.unity");
		dictionary.Add("29_zoom_palm", "Assets/scenes/29_main_desk/29_zoom_palm.unity");
		dictionary.Add("29_zoom_valise", "Assets/scenes/29_main_desk/29_zoom_valise.unity");
		dictionary.Add("29_zoom_code", "Assets/scenes/29_main_desk/29_zoom_code.unity");
		dictionary.Add("29_zoom_table", "Assets/scenes/29_main_desk/29_zoom_table.unity");
		dictionary.Add("29_zoom_bronelom", "Assets/scenes/29_main_desk/29_zoom_bronelom.unity");
		dictionary.Add("30_deskhouse", "Assets/scenes/30_deskhouse/30_deskhouse.unity");
		dictionary.Add("30_zoom_compass", "Assets/scenes/30_deskhouse/30_zoom_compass.unity");
		dictionary.Add("30_zoom_table", "Assets/scenes/30_deskhouse/30_zoom_table.unity");
		dictionary.Add("31_hangar", "Assets/scenes/31_hangar/31_hangar.unity");
		dictionary.Add("31_zoom_ornitopter", "Assets/scenes/31_hangar/31_zoom_ornitopter.unity");
		dictionary.Add("31_zoom_safe", "Assets/scenes/31_hangar/31_zoom_safe.unity");
		dictionary.Add("31_zoom_button", "Assets/scenes/31_hangar/31_zoom_button.unity");
		dictionary.Add("32_tree_house", "Assets/scenes/32_tree_house/32_tree_house.unity");
		dictionary.Add("32_zoom_basket", "Assets/scenes/32_tree_house/32_zoom_basket.unity");
		dictionary.Add("32_zoom_bundle", "Assets/scenes/32_tree_house/32_zoom_bundle.unity");
		dictionary.Add("32_zoom_flowers", "Assets/scenes/32_tree_house/32_zoom_flowers.unity");
		dictionary.Add("33_house_indoor", "Assets/scenes/33_house_indoor/33_house_indoor.unity");
		dictionary.Add("33_zoom_spray", "Assets/scenes/33_house_indoor/33_zoom_spray.unity");
		dictionary.Add("33_zoom_bag", "Assets/scenes/33_house_indoor/33_zoom_bag.unity");
		dictionary.Add("33_zoom_pounder", "Assets/scenes/33_house_indoor/33_zoom_pounder.unity");
		dictionary.Add("33_zoom_door", "Assets/scenes/33_house_indoor/33_zoom_door.unity");
		// This key uses upper-case HO where other locations use lower-case _ho. Because lookups
		// are case-sensitive, callers must use the exact spelling "33_HO".
		dictionary.Add("33_HO", "Assets/scenes/33_house_indoor/33_HO.unity");
		dictionary.Add("34_career", "Assets/scenes/34_career/34_career.unity");
		dictionary.Add("35_cage", "Assets/scenes/35_cage/35_cage.unity");
		dictionary.Add("36_ogre", "Assets/scenes/36_ogre/36_ogre.unity");
		dictionary.Add("36_zoom_barrel", "Assets/scenes/36_ogre/36_zoom_barrel.unity");
		dictionary.Add("36_zoom_pit", "Assets/scenes/36_ogre/36_zoom_pit.unity");
		dictionary.Add("36_mg_sun", "Assets/scenes/36_mg_sun/36_mg_sun.unity");
		dictionary.Add("37_career_bottom", "Assets/scenes/37_career_bottom/37_career_bottom.unity");
		dictionary.Add("37_zoom_scheme", "Assets/scenes/37_career_bottom/37_zoom_scheme.unity");
		dictionary.Add("37_zoom_dagger", "Assets/scenes/37_career_bottom/37_zoom_dagger.unity");
		dictionary.Add("38_magic_machine", "Assets/scenes/38_magic_machine/38_magic_machine.unity");
		dictionary.Add("38_zoom_agregat", "Assets/scenes/38_magic_machine/38_zoom_agregat.unity");
		dictionary.Add("38_zoom_chest", "Assets/scenes/38_magic_machine/38_zoom_chest.unity");
		dictionary.Add("39_tent", "Assets/scenes/39_tent/39_tent.unity");
		dictionary.Add("39_zoom_boots", "Assets/scenes/39_tent/39_zoom_boots.unity");
		dictionary.Add("39_zoom_bag", "Assets/scenes/39_tent/39_zoom_bag.unity");
		dictionary.Add("39_zoom_hand", "Assets/scenes/39_tent/39_zoom_hand.unity");
		dictionary.Add("39_zoom_table", "Assets/scenes/39_tent/39_zoom_table.unity");
		// Numbering jumps from 39 to 100 here. Keys are plain strings, so the table checks no
		// order or range for their numbers.
		dictionary.Add("100_career_bottom", "Assets/scenes/100_career_bottom/100_career_bottom.unity");
		dictionary.Add("100_zoom_radio", "Assets/scenes/100_career_bottom/100_zoom_radio.unity");
		// From 101 on, paths go through an extra CE folder under Assets/scenes. The key does not
		// show this, so the path exists only in this entry.
		dictionary.Add("101_river", "Assets/scenes/CE/101_river/101_river.unity");
		dictionary.Add("101_zoom_box", "Assets/scenes/CE/101_river/101_zoom_box.unity");
		dictionary.Add("101_zoom_cabine", "Assets/scenes/CE/101_river/101_zoom_cabine.unity");
		dictionary.Add("102_port", "Assets/scenes/CE/102_port/102_port.unity");
		dictionary.Add("102_zoom_clock", "Assets/scenes/CE/102_port/102_zoom_clock.unity");
		dictionary.Add("102_zoom_turniket", "Assets/scenes/CE/102_port/102_zoom_turniket.unity");
		dictionary.Add("102_zoom_cahsbox_door", "Assets/scenes/CE/102_port/102_zoom_cahsbox_door.unity");
		dictionary.Add("102_zoom_oil_automat", "Assets/scenes/CE/102_port/102_zoom_oil_automat.unity");
		dictionary.Add("102_zoom_tower_door", "Assets/scenes/CE/102_port/102_zoom_tower_door.unity");
		dictionary.Add("103_cashbox", "Assets/scenes/CE/103_cashbox/103_cashbox.unity");
		dictionary.Add("103_zoom_checkroom", "Assets/scenes/CE/103_cashbox/103_zoom_checkroom.unity");
		dictionary.Add("103_zoom_kassa", "Assets/scenes/CE/103_cashbox/103_zoom_kassa.unity");
		dictionary.Add("103_zoom_parrapet", "Assets/scenes/CE/103_cashbox/103_zoom_parrapet.unity");
		dictionary.Add("104_berth", "Assets/scenes/CE/104_berth/104_berth.unity");
		dictionary.Add("104_ho", "Assets/scenes/CE/104_berth/104_ho.unity");
		dictionary.Add("104_zoom_chest", "Assets/scenes/CE/104_berth/104_zoom_chest.unity");
		dictionary.Add("104_zoom_board", "Assets/scenes/CE/104_berth/104_zoom_board.unity");
		dictionary.Add("104_zoom_scales", "Assets/scenes/CE/104_berth/104_zoom_scales.unity");
		dictionary.Add("105_semaphore", "Assets/scenes/CE/105_semaphore/105_semaphore.unity");
		dictionary.Add("105_zoom_steam_mashine", "Assets/scenes/CE/105_semaphore/105_zoom_steam_mashine.unity");
		dictionary.Add("105_mg_simofor", "Assets/scenes/CE/105_mg_simofor/105_mg_simofor.unity");
		dictionary.Add("106_airplane", "Assets/scenes/CE/106_airplane/106_airplane.unity");
		dictionary.Add("106_zoom_cabin", "Assets/scenes/CE/106_airplane/106_zoom_cabin.unity");
		dictionary.Add("106_zoom_gears", "Assets/scenes/CE/106_airplane/106_zoom_gears.unity");
		dictionary.Add("106_zoom_wing", "Assets/scenes/CE/106_airplane/106_zoom_wing.unity");
		dictionary.Add("107_elevator_platform", "Assets/scenes/CE/107_elevator_platform/107_elevator_platform.unity");
		dictionary.Add("107_zoom_lift_well", "Assets/scenes/CE/107_elevator_platform/107_zoom_lift_well.unity");
		dictionary.Add("107_zoom_transmission", "Assets/scenes/CE/107_elevator_platform/107_zoom_transmission.unity");
		dictionary.Add("108_sawmill", "Assets/scenes/CE/108_sawmill/108_sawmill.unity");
		dictionary.Add("108_zoom_clatch", "Assets/scenes/CE/108_sawmill/108_zoom_clatch.unity");
		dictionary.Add("109_elevator", "Assets/scenes/CE/109_elevator/109_elevator.unity");
		dictionary.Add("109_ho", "Assets/scenes/CE/109_elevator/109_ho.unity");
		dictionary.Add("109_mg_control_room", "Assets/scenes/CE/109_mg_control_room/109_mg_control_room.unity");
		dictionary.Add("110_cave", "Assets/scenes/CE/110_cave/110_cave.unity");
		dictionary.Add("110_zoom_tube", "Assets/scenes/CE/110_cave/110_zoom_tube.unity");
		dictionary.Add("110_zoom_crush", "Assets/scenes/CE/110_cave/110_zoom_crush.unity");
		dictionary.Add("111_wellspring", "Assets/scenes/CE/111_wellspring/111_wellspring.unity");
		// Keys with _iz_ reuse a location's number prefix but live under
		// Assets/scenes/inventory_zooms, each in a folder named after its key. Their place at the
		// end of Create() has no effect on lookups.
		dictionary.Add("02_iz_powder", "Assets/scenes/inventory_zooms/02_iz_powder/02_iz_powder.unity");
		dictionary.Add("03_iz_iron", "Assets/scenes/inventory_zooms/03_iz_iron/03_iz_iron.unity");
		dictionary.Add("07_iz_net", "Assets/scenes/inventory_zooms/07_iz_net/07_iz_net.unity");
		dictionary.Add("11_iz_drill", "Assets/scenes/inventory_zooms/11_iz_drill/11_iz_drill.unity");
		dictionary.Add("14_iz_bomb", "Assets/scenes/inventory_zooms/14_iz_bomb/14_iz_bomb.unity");
		dictionary.Add("19_iz_form", "Assets/scenes/inventory_zooms/19_iz_form/19_iz_form.unity");
		dictionary.Add("27_iz_crossbow", "Assets/scenes/inventory_zooms/27_iz_crossbow/27_iz_crossbow.unity");
		dictionary.Add("36_iz_slingshot", "Assets/scenes/inventory_zooms/36_iz_slingshot/36_iz_slingshot.unity");
		dictionary.Add("37_iz_knife", "Assets/scenes/inventory_zooms/37_iz_knife/37_iz_knife.unity");
		dictionary.Add("101_iz_rocket", "Assets/scenes/inventory_zooms/101_iz_rocket/101_iz_rocket.unity");
		// The table is stored only after every Add has succeeded. If an Add threw, this line is
		// skipped and the field stays null. The next List() call then runs Create() again from a
		// new empty dictionary.
		s_levelsList = dictionary;
	}

	/// <summary>
	/// Returns the shared table, building it on first use. The caller gets the stored dictionary
	/// itself, not a copy, so any entry a caller adds or removes changes what every later List()
	/// call returns. Lookups of missing keys follow normal Dictionary rules: the indexer throws
	/// KeyNotFoundException, and TryGetValue returns false.
	/// </summary>
	public static Dictionary<string, string> List()
	{
		// Null here means either this is the first call or an earlier Create() threw. In both
		// cases the table is built now.
		if (s_levelsList == null)
		{
			Create();
		}
		// After Create() returns normally, this is never null.
		return s_levelsList;
	}
}
