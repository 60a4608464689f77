/*
 * Adds a read-only integer Order to the Update contract of IUpdatable.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
