/*
 * Base for services that keep a model of a concrete type but hand it out only through a narrower
 * exposed interface type.
 */
using GameUtilities.Communication.Models.api;
using GameUtilities.Communication.Services.api;

namespace GameUtilities.Communication.Services.impl
{
	public abstract class AModelService<TModelType, TExposedType> : IService
		where TModelType : TExposedType
		where TExposedType : IModel
	{
		protected readonly TModelType model;

		protected AModelService(TModelType model)
		{
			this.model = model;
		}

		public TExposedType Model
		{
			get { return model; }
		}
	}
}
