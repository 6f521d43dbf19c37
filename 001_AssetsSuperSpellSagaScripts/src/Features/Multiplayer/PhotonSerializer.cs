namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public static class PhotonSerializer
    {
        private static byte currentCode = 1;
    }
}
