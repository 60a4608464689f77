/*
 * A one-method Update contract, which IConstraint extends.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
