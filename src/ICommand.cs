/// <summary>
/// 命令
/// </summary>
public interface ICommand
{
    void Execute(IMessage message);
}
