#:project ../src/BetterPrimordialTeleporter.csproj
#:property PublishAot=false
// The hosts' part: BepInEx loads the plugin and sets its config; the game plays stages.
using BetterPrimordialTeleporter;
using EntityStates.LunarTeleporter;
using RoR2;

new Main().Awake();
if (args.Length > 0) Main.minimumStage.Value = int.Parse(args[0]);
Run.instance = new Run();
for (int stage = 1; stage <= 7; stage++) {
    Run.instance.stageClearCount = stage - 1;
    // Stage 6 has no teleporter.
    var sd = new SceneDirector { teleporterSpawnCard = stage == 6 ? null : new InteractableSpawnCard() };
    sd.PopulateScene();
    var card = sd.teleporterSpawnCard;
    Console.WriteLine($"stage {stage}: {(card == null ? "none" : card == Main.primordialTeleporter ? "primordial" : "regular")}");
}
var state = new LunarTeleporterBaseState();
state.FixedUpdate();
Console.WriteLine($"while busy: {state.interactability}");
