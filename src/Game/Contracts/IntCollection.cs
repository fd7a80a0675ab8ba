/*
 * Fixed-length integer array with zeroing and a count of entries above zero.
 */
namespace Assets.Game.Contracts {
	public class IntCollection {
		public int[] Value;

		public IntCollection(int count) {
			this.Value = new int[count];
		}

		public void Clear() {
			for (int i = 0; i < this.Value.Length; i++) {
				this.Value[i] = 0;
			}
		}

		public int GetNotZeroCount() {
			int result = 0;
			for (int i = 0; i < this.Value.Length; i++) {
				// Only positive values count; negative values are skipped, like zero.
				if (this.Value[i] > 0) {
					result++;
				}
			}
			return result;
		}
	}
}
