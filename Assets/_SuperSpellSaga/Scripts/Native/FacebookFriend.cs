namespace Assets._SuperSpellSaga.Scripts.Native
{
		/// <summary>
		/// A Friend
		/// </summary>
        public class FacebookFriend
    {
				/// <summary>
				/// The ID
				/// </summary>
				public string Id { get; set; }

				/// <summary>
				/// The name
				/// </summary>
				public string Name { get; set; }

				#region Overrides of Object

				/// <summary>
				/// Returns a <see cref="string" /> that represents this instance.
				/// </summary>
				/// <returns>
				/// Description for a Type
				/// </returns>
				public override string ToString()
				{
						// Null Id or Name is formatted as an empty string rather than throwing.
						return string.Format("Id: {0}, Name: {1}", Id, Name);
				}

				#endregion
		}
}
