namespace AvatarQuest
{
#if WINDOWS || XBOX
    static class Program
    {
        static void Main(string[] args)
        {
            using (Avatarquest game = new Avatarquest())
            {
                game.Run();
            }
        }
    }
#endif
}
