/*
 * Names five message kinds with fixed values 0 to 4.
 */
namespace GarsaNor
{
    public enum MessageType
    {
        Question = 0,
        QuestionNoYes = 1,
        Exclamation = 2,
        Error = 3,
        Information = 4
    }
}
