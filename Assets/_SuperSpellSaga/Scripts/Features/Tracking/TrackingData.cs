/*
 * Value object for one analytics event: a name plus string attributes, float metrics and arbitrary
 * object attributes, handed to the tracking service. ToString renders the name, attributes and
 * metrics for logging, but ObjectAttributes are not included.
 */
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Tracking
{
    public class TrackingData
    {
        public string TrackingName { get; set; }
        public Dictionary<string, string> Attributes { get; set; }
        public Dictionary<string, float> Metrics { get; set; }
        public Dictionary<string, object> ObjectAttributes { get; set; }

        /// <summary>
        /// All three dictionaries start empty, so callers can add entries without null checks.
        /// </summary>
        public TrackingData()
        {
            Attributes = new Dictionary<string, string>();
            Metrics = new Dictionary<string, float>();
            ObjectAttributes = new Dictionary<string, object>();
        }

        public override string ToString()
        {
            return $"{TrackingName} -> Attributes: {AttributesToString()} - Metrics: {MetricsToString()}";
        }

        private string AttributesToString()
        {
            // The setters are public, so a dictionary can be replaced with null; that case renders
            // as an empty string.
            if (Attributes == null)
            {
                return "";
            }

            var positionString = "";
            foreach (var attribute in Attributes)
            {
                // Each entry ends with ", ", so a single entry level=3 renders as "(level:3), "
                // with a trailing separator.
                positionString += $"({attribute.Key}:{attribute.Value}), ";
            }
            return positionString;
        }

        private string MetricsToString()
        {
            if (Metrics == null)
            {
                return "";
            }

            var positionString = "";
            foreach (var metric in Metrics)
            {
                positionString += $"({metric.Key}:{metric.Value}), ";
            }
            return positionString;
        }
    }
}
