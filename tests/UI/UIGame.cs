// Test helper: the host's part for the UI tests (GameHost).
public class UIGame : GameHost
{
}
