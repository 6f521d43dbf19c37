// Stand-in for the Zendesk Unity SDK: an RGB colour of the support theme.
namespace ZendeskSDK
{
    public class ZenColor
    {
        public ZenColor(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
        }

        public float R { get; private set; }
        public float G { get; private set; }
        public float B { get; private set; }
    }
}
