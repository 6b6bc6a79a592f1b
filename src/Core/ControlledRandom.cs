/*
 * Picks weighted random values and makes repeats less likely. After a pick, the chosen element is
 * either removed or has its weight multiplied by the repeat factor. Get returns false on an empty
 * list instead of picking.
 */
using System.Collections.Generic;

namespace Core
{
    public class ControlledRandom<T>
    {
        private class Element
        {
            public T Value;
            public float Weight;
            public bool IsRemoveAfterGet;
        }

        private readonly List<Element> _elements = new List<Element>();
        private readonly float _repeatFactor;

        public ControlledRandom(float repeatFactor = 1f)
        {
            _repeatFactor = repeatFactor;
        }

        public void Add(T element) => AddElement(element, 1, false);

        public void AddElement(T element, int weight, bool isRemoveAfterGet)
        {
            _elements.Add(new Element { Value = element, Weight = weight, IsRemoveAfterGet = isRemoveAfterGet });
        }

        public T GetRandomElement()
        {
            float total = 0f;
            foreach (var element in _elements)
                total += element.Weight;

            // With weights 1 and 3 the total is 4. A pick of 2.5 is not below 1, so 1 is
            // subtracted, leaving 1.5, which lands on the second element.
            float pick = UnityEngine.Random.Range(0f, total);
            // The last element is the fallback, because the float Range can return the total
            // itself.
            var picked = _elements[_elements.Count - 1];
            foreach (var element in _elements)
            {
                if (pick < element.Weight)
                {
                    picked = element;
                    break;
                }
                pick -= element.Weight;
            }

            if (picked.IsRemoveAfterGet)
                _elements.Remove(picked);
            else
                picked.Weight *= _repeatFactor;

            return picked.Value;
        }

        public T GetRandom() => GetRandomElement();

        public bool Get(out T element)
        {
            element = default;
            if (_elements.Count == 0)
                return false;

            element = GetRandomElement();
            return true;
        }
    }
}
