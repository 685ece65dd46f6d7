/// <summary>
/// Gathers the gnome animation clip names as string constants, plus two arrays used for random
/// picks. Gnome3D chooses a random entry of idle for idle and wait, and of dance for the first
/// dancing clip. DanceStatesCtrl takes dance as its state list and gives fixed chance rows to
/// indices 0 to 3, so dance must keep at least four entries and its order decides which row each
/// name gets. Each name must match a clip added to the gnome's Animation component, or playing it
/// fails.
/// </summary>
public class WA
{
    public const string applause_end = "applause_end";
    public const string applause_start = "applause_start";
    public const string applause_tile = "applause_tile";
    public const string big_axe_end = "big_axe_end";
    public const string big_axe_start = "big_axe_start";
    public const string big_axe_tile = "big_axe_tile";
    public const string box_pickup = "box_pickup";
    public const string bucket_fire = "bucket_fire";
    public const string bucket_poliv = "bucket_poliv";
    public const string bucket_run = "bucket_run";
    public const string bucket_run_empty = "bucket_run_empty";
    public const string bucket_valve = "bucket_valve";
    public const string build_down_to_up = "build_down_to_up";
    public const string build_end = "build_end";
    public const string build_start = "build_start";
    public const string build_tile_down = "build_tile_down";
    public const string build_tile_up = "build_tile_up";
    public const string chop_wood_end = "chop_wood_end";
    public const string chop_wood_start = "chop_wood_start";
    public const string chop_wood_tile = "chop_wood_tile";
    public const string cool = "cool";
    public const string dance_1 = "dance_1";
    public const string dance_3 = "dance_3";
    public const string dance_3_start = "dance_3_start";
    public const string dance_3_tile = "dance_3_tile";
    public const string dismantling_start = "dismantling_start";
    public const string dismantling_tile = "dismantling_tile";
    public const string firepost = "firepost";
    public const string harvest = "harvest";
    public const string hz = "hz";
    public const string idle_1 = "idle_1";
    public const string idle_base = "idle_base";
    public const string idle_hand = "idle_hand";
    public const string idle_head_ear = "idle_head_ear";
    public const string idle_head_hand = "idle_head_hand";
    public const string idle_left_right = "idle_left_right";
    public const string idle_nose = "idle_nose";
    public const string open_chest = "open_chest";
    public const string pick_end = "pick_end";
    public const string pick_start = "pick_start";
    public const string pick_tile = "pick_tile";
    public const string run = "run";
    public const string talk_start = "talk_start";
    public const string talk_tile = "talk_tile";
    public const string walk = "walk";
    public const string walk_box = "walk_box";
    public const string wheelbarrow_down = "wheelbarrow_down";
    public const string wheelbarrow_walk = "wheelbarrow_walk";

    public static string[] idle = {"idle_base","idle_1","idle_hand","idle_head_ear","idle_head_hand","idle_left_right",
                                "idle_nose"};

    public static string[] dance = {"dance_1", "dance_3", "dance_3_start", "dance_3_tile" };

}
