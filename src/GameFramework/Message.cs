/*
 * The message Facade builds for one SendMessageCommand: its name and body.
 */
namespace GameFramework
{
    public class Message : IMessage
    {
        public Message(string name, object body)
        {
            Name = name;
            Body = body;
        }

        public string Name { get; private set; }

        public object Body { get; set; }

        // Never read by the game
        public string Type { get; set; }

        public override string ToString()
        {
            return Name + "(" + Body + ")";
        }
    }
}
