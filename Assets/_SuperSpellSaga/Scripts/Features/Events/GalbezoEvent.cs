/*
 * Builds a client-side event from a backend record, with equality and hashing based only on Id.
 * Parse fills a new or existing instance, turning the type string into an enum and setting the
 * countdown only when the record has a lifetime.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.Events
{
	public class GalbezoEvent
	{
		public string Id { get; private set; }
		public string EventId { get; private set; }
		public readonly Cooldown Timer = new Cooldown();
		public int Priority { get; set; }
		public EEventTypes EventType { get; private set; }

		/// <summary>
		/// Two events whose Id is null count as equal.
		/// </summary>
		protected bool Equals(GalbezoEvent other)
		{
			return string.Equals(Id, other.Id);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != GetType()) return false;
			return Equals((GalbezoEvent) obj);
		}

		public override int GetHashCode()
		{
			// A null Id hashes to 0, which matches Equals.
			return Id != null ? Id.GetHashCode() : 0;
		}

		public static GalbezoEvent Parse(BackendGalbezoEvent toParse)
		{
			return Parse(toParse, new GalbezoEvent());
		}

		public static GalbezoEvent Parse(BackendGalbezoEvent toParse, GalbezoEvent parsed)
		{
			parsed.Id = toParse.id;
			parsed.EventId = toParse.eventId;
			// Enum.Parse is case-sensitive here and throws if the string names no member.
			parsed.EventType = (EEventTypes) Enum.Parse(typeof(EEventTypes), toParse.eventType);
			// Without a lifetime, a reused instance keeps its earlier Timer state.
			if (toParse.hasLifetime)
			{
				parsed.Timer.SetSecondsLeft(toParse.timeLeft);
			}
			return parsed;
		}
	}
}
