/*
 * Immutable snapshot of a nullable progress value, used by the handlers as a fixed IProgress. For
 * 0.5, ToString gives "PresetProgress (progress=0.5)".
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.AssetBundles.Internal {
	public sealed class PresetProgress : IProgress {
        public PresetProgress(float? progress) {
            _progress = progress;
        }

        float? IProgress.progress { get { return _progress; } }

        public override string ToString() {
            return Helper.DumpToString(this, new Dictionary<string, object> { { "progress", _progress } });
        }

        private float? _progress;
    }
}
