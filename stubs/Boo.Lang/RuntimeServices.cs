// Stand-in for Boo.Lang, which the package registry does not serve: only what the project calls.
namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		/// <summary>Boo's == on two objects: both null, or Equals.</summary>
		public static bool EqualityOperator (object lhs, object rhs) {
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}
	}
}
