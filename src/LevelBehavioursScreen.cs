/// <summary>
/// Screen that scrolls its serialized panel back to the top each time it is shown, after the base
/// show logic runs.
/// </summary>
public class LevelBehavioursScreen : BaseScreen {
	[UnityEngine.SerializeField]
    private LevelBehavioursPanel panel;

    public override void Show() {
        base.Show();
        panel.DoScrollToTop();
    }
}
