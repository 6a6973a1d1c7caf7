// Stand-in for the maker's MelviRix.Data.Core library, which can't be had: the measuring elements
// of the system, each knowing the tags of its voltage and current.
using System.Linq;

namespace MelviRix.Data.Core
{
    public class SystemElement
    {
        private readonly ElementInfo[] elements;

        public SystemElement(params ElementInfo[] elements)
        {
            this.elements = elements;
        }

        public ElementInfo GetElement(int index)
        {
            return this.elements[index];
        }
    }

    public class ElementInfo
    {
        public ElementInfo(string uTagComment, string iTagComment)
        {
            this.UTagComment = uTagComment;
            this.ITagComment = iTagComment;
        }

        public string UTagComment { get; private set; }

        public string ITagComment { get; private set; }

        /// <summary>
        /// True when the provider serves both the voltage and the current tag of this element.
        /// </summary>
        public bool CheckElement(IDataProvider provider)
        {
            return provider.Tags.Any(t => t.tagComment == this.UTagComment)
                && provider.Tags.Any(t => t.tagComment == this.ITagComment);
        }
    }
}
