// Stand-in for the Zendesk Unity SDK: the iOS theme of the support screens; keeps the colours, draws nothing.
using System.Collections.Generic;

namespace ZendeskSDK
{
    public class IOSAppearance
    {
        private readonly Dictionary<string, ZenColor> colors = new Dictionary<string, ZenColor>();

        public bool Applied { get; private set; }

        public void StartWithBaseTheme()
        {
            colors.Clear();
        }

        public void SetPrimaryTextColor(ZenColor color) { colors["primaryText"] = color; }
        public void SetSecondaryTextColor(ZenColor color) { colors["secondaryText"] = color; }
        public void SetPrimaryBackgroundColor(ZenColor color) { colors["primaryBackground"] = color; }
        public void SetSecondaryBackgroundColor(ZenColor color) { colors["secondaryBackground"] = color; }
        public void SetMetaTextColor(ZenColor color) { colors["metaText"] = color; }
        public void SetEmptyBackgroundColor(ZenColor color) { colors["emptyBackground"] = color; }
        public void SetSeparatorColor(ZenColor color) { colors["separator"] = color; }
        public void SetInputFieldColor(ZenColor color) { colors["inputField"] = color; }
        public void SetInputFieldBackgroundColor(ZenColor color) { colors["inputFieldBackground"] = color; }

        public void ApplyTheme()
        {
            // This only sets a flag. The Zendesk SDK hands the colours to the native iOS theme of
            // its support screens.
            Applied = true;
        }
    }
}
