/// <summary>
/// End node that announces victory by sending BlockingFinished, BlockingComplete and
/// ChangeBlocking. It sends them on activation if the bullet camera is not in action, otherwise
/// from a later Process call once it is not. _messagesSended stops further Process calls from
/// sending them again.
/// </summary>
public class ANode_Win : ANode_Base
{
    public static string GetName()
    {
        return "Win";
    }

    public static string GetIcon()
    {
        return "happy_75";
    }

    public override void Activate()
    {
        base.Activate();
        if (!CameraRoot.BulletCameraInAction)
        {
            SendMessages();
        }
    }

    bool _messagesSended;
    void SendMessages()
    {
        _messagesSended = true;
        GameMessenger.Send(GameMessenger.Messages.BlockingFinished);
        GameMessenger.Send(GameMessenger.Messages.BlockingComplete);
        GameMessenger.Send(GameMessenger.Messages.ChangeBlocking);
    }

    public override void Process()
    {
        if (_messagesSended)
        {
            return;
        }

        if (!CameraRoot.BulletCameraInAction)
        {
            SendMessages();
        }
    }
}
