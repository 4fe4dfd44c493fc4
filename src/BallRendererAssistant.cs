/// <summary>
/// Calls the inherited Setup on Start with 40 and both flags false.
/// </summary>
public class BallRendererAssistant : MarbleAtlas
{
  void Start()
  {
    Setup(40, false, false);
  }
}
