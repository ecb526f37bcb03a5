namespace System
{
    using global::Sollavo.Core;
    using global::Sollavo.Core.Values;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// Random extension methods.
    /// </summary>
    public static class RandomExtensions
    {
        /// <summary>
        /// Seed random.
        /// </summary>
        private static readonly Random RandomSeedGenerator = new();

        /// <summary>
        /// Gets a random seed.
        /// </summary>
        public static int RandomSeed
        {
            get
            {
                // Random is not thread-safe, so the shared generator is locked. Each call hands
                // out a seed that callers can use to build their own Random.
                lock (RandomSeedGenerator)
                {
                    return RandomSeedGenerator.Next();
                }
            }
        }

        /// <summary>
        /// Gets all the numbers in a given range, excluding those in an exclucde list
        /// </summary>
        /// <returns>Generator of numbers</returns>
        public static System.Collections.Generic.IEnumerable<int> AllInRangeExcept(System.Collections.Generic.IEnumerable<int> exclude,
                                                                                   int start, int count)
        {
            // This is the number one after the last number in the range
            var afterEnd = start + count;

            // exclude must be strictly ascending and must not hold values below start. Each
            // excluded value moves start one past itself. Example: exclude {2, 4}, start 0, count
            // 6 yields 0, 1, 3, 5.
            foreach (var ex in exclude)
            {
                while (start < ex && start < afterEnd)
                {
                    yield return start++;
                }
                // This skips ex itself. It is only correct when start has caught up to ex, so an
                // unsorted or duplicate exclude value skips a number that should have been
                // returned.
                start++;
            }

            while (start < afterEnd)
            {
                yield return start++;
            }
        }

        /// <summary>
        /// Gets a series of random bytes, using the rnd
        /// </summary>
        /// <param name="rnd">Instance of random to get the values from.</param>
        /// <param name="minLength"> The inclusive lower bound value.</param>
        /// <param name="maxLength"> The exclusive upper bound value.</param>
        /// <returns>Byte array</returns>
        public static byte[] NextBytes(this Random rnd, int minLength, int maxLength)
        {
            // maxLength is exclusive, as with Random.Next, so the length ranges from minLength to
            // maxLength - 1.
            var length = rnd.Next(minLength, maxLength);
            var arr = new byte[length];
            for (var i = 0; i < length; i++)
            {
                // The upper bound of Next is exclusive, so every byte falls in 0..254.
                arr[i] = (byte)rnd.Next(0, 255);
            }

            return arr;
        }

        /// <summary>
        /// Supplies a non-repeating shuffled range of integers
        /// </summary>
        /// <param name="rnd">Specified random generator.</param>
        /// <param name="rangeStart">inclusive beginning of range</param>
        /// <param name="rangeEnd">inclusive end of range</param>
        /// <param name="count">Number of elements to randomize.</param>
        /// <returns>A shuffled enumeration of integers.</returns>
        public static System.Collections.Generic.IEnumerable<int> ShuffledIntegerRange(this Random rnd, int rangeStart, int rangeEnd,
                                                                                       int count)
        {
            // The range is inclusive at both ends: 1..10 gives rangeCount 10.
            var rangeCount = (rangeEnd - rangeStart) + 1;

            // single element cases
            if (count == 1)
            {
                // Next is exclusive of end, so we add 1
                return new[] { rnd.Next(rangeStart, rangeEnd + 1) };
            }

            // Very large range selections
            if (rangeCount > 1000)
            {
                // Integer division: for range 1..5000, a count of 1000 or more takes the full
                // shuffle. A count larger than rangeCount always ends in a full-shuffle branch and
                // yields only rangeCount values, so the rejection methods never loop forever.
                if (count >= (rangeCount / 5))
                {
                    return rnd.ShuffledIntegerRange(rangeStart, rangeEnd).Take(count);
                }

                // When Count is very small...
                if (count <= 40)
                {
                    // For few picks, rejection with a linear duplicate scan is cheaper than
                    // building the whole range.
                    return rnd.ShuffledIntegerRangeMethod1(rangeStart, rangeEnd, count);
                }
                else
                {
                    // For a moderate count over a huge range, rejection with a hash set avoids
                    // both the O(count squared) scan and materializing the range.
                    return rnd.ShuffledIntegerRangeMethod2(rangeStart, rangeEnd, count);
                }
            }

            // Larger range selections
            if (rangeCount > 100)
            {
                if (count > 40)
                {
                    return rnd.ShuffledIntegerRange(rangeStart, rangeEnd).Take(count);
                }

                // When Count is small..
                return rnd.ShuffledIntegerRangeMethod1(rangeStart, rangeEnd, count);
            }

            // Smaller range selections
            if (count > (rangeCount / 2))
            {
                return rnd.ShuffledIntegerRange(rangeStart, rangeEnd).Take(count);
            }

            return rnd.ShuffledIntegerRangeMethod1(rangeStart, rangeEnd, count);
        }

        /// <summary>
        /// Implements an algorithm that is quicker for small integer selection
        /// </summary>
        /// <param name="rnd">an instance of random to use for generation</param>
        /// <param name="start">Starting index</param>
        /// <param name="end">Inclusive/index</param>
        /// <param name="count">The number of random selections to be made</param>
        private static System.Collections.Generic.IEnumerable<int> ShuffledIntegerRangeMethod1(this Random rnd, int start, int end, int count)
        {
            // Redraws until count distinct values are held. The duplicate scan is O(size) per
            // draw, and the loop ends only because the caller guarantees count is at most the
            // range size.
            var returnList = new int[count];
            var size = 0;
            while (size < count)
            {
                var next = rnd.Next(start, end + 1);
                var matches = false;
                for (var i = 0; i < size; i++)
                {
                    if (returnList[i] == next)
                    {
                        matches = true;
                        break;
                    }
                }

                if (matches)
                {
                    continue;
                }

                returnList[size] = next;
                size++;
            }

            return returnList;
        }

        /// <summary>
        /// Implements the same third algorithm
        /// </summary>
        /// <param name="rnd">an instance of random to use for generation</param>
        /// <param name="start">Starting index</param>
        /// <param name="end">Inclusive/index</param>
        /// <param name="count">The number of random selections to be made</param>
        private static System.Collections.Generic.IEnumerable<int> ShuffledIntegerRangeMethod2(this Random rnd, int start, int end, int count)
        {
            var set = new System.Collections.Generic.HashSet<int>();
            var returnList = new int[count];
            while (count > 0)
            {
                var next = rnd.Next(start, end + 1);
                if (set.Add(next))
                {
                    count--;
                    // The array is filled from the end. The order is the reverse of the draw
                    // order, which is still random.
                    returnList[count] = next;
                }
            }

            return returnList;
        }

        /// <summary>
        /// Supplies a non-repeating shuffled range of integers
        /// </summary>
        /// <param name="rnd">Specified ranodmizer.</param>
        /// <param name="rangeStart">inclusive beginning of range</param>
        /// <param name="rangeEnd">inclusive end of range</param>
        /// <returns>Ramdomized list of </returns>
        public static System.Collections.Generic.IEnumerable<int> ShuffledIntegerRange(this Random rnd, int rangeStart, int rangeEnd)
        {
            // The count is inclusive
            var count = (rangeEnd - rangeStart) + 1;

            // Create a new list from the start to the end
            var list = new int[count];
            // The whole range is materialized, so memory grows with the range, not with the number
            // of values taken.
            for (var i = 0; i < count; i++)
            {
                list[i] = rangeStart + i;
            }

            // Apply fisher-yates shuffle
            var shufflePtr = list.Length;
            while (shufflePtr > 1)
            {
                shufflePtr--;
                // The index is drawn from 0..shufflePtr inclusive. Letting an element stay in
                // place is what keeps every permutation equally likely.
                var index = rnd.Next(shufflePtr + 1);
                list.SwapValues(index, shufflePtr);
            }

            return list;
        }

        /// <summary>
        /// Returns a random double within a range.
        /// </summary>
        /// <remarks>The Random class generated the next random double between 0 and 1.</remarks>
        /// <param name="rnd">Instance of random to get the values from.</param>
        /// <param name="minValue">Mimimum possible return value of the random.</param>
        /// <param name="maxValue">Maximum possible return value of the random.</param>
        /// <returns>A double value.</returns>
        public static double NextDouble(this Random rnd, double minValue, double maxValue)
        {
            var range = maxValue - minValue;

            // NextDouble is below 1, so the result lies in [minValue, maxValue).
            return minValue + (rnd.NextDouble() * range);
        }

        /// <summary>
        /// Generates a random integer.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <returns>A 32-bit integer.</returns>
        public static int NextInt32(this Random rnd)
        {
            // Next cannot return int.MaxValue or negatives. Four random bits placed at bits 28 to
            // 31, plus 28 random low bits, cover the whole int range: 15 << 28 alone is
            // -268435456.
            var leftMask = rnd.Next(0, 16) << 28;
            var rightMask = rnd.Next(0, 0x10000000);
            return leftMask | rightMask;
        }

        /// <summary>
        /// Generates a random decimal.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <returns>A decimal.</returns>
        public static decimal NextDecimal(this Random rnd)
        {
            // The scale is 0..28, the range the decimal constructor accepts. Three random ints
            // fill the 96-bit mantissa.
            var scale = (byte)rnd.Next(29);
            var sign = rnd.Next(2) == 1;
            return new decimal(rnd.NextInt32(), rnd.NextInt32(), rnd.NextInt32(), sign, scale);
        }

        /// <summary>
        /// Generates a new random boolean.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <returns>The next random boolean, either true or false.</returns>
        public static bool NextBoolean(this Random rnd)
        {
            return rnd.Choice(new[] { true, false });
        }

        /// <summary>
        /// Generates a string of only letters.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="minLength">The minimum length for the generated string, inclusive.</param>
        /// <param name="maxLength">The maximum length for the generated string, inclusive.</param>
        /// <returns>The random string, composed of alphabetic chracters.</returns>
        public static string NextAlphaString(this Random rnd, int minLength, int maxLength)
        {
            // Max length is inclusive.
            var length = rnd.Next(minLength, maxLength + 1);
            var sb = new System.Text.StringBuilder(length);
            for (var i = 0; i < length; i++)
            {
                // 97 + 0..25 yields only the lowercase letters 'a' to 'z'.
                sb.Append((char)(97 + rnd.Next(0, 26)));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Generates a string of only numbers.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="minDigits">The minimum number of digits in the random string, inclusive.</param>
        /// <param name="maxDigits">The maximum number of digits in the random string, inclusive.</param>
        /// <returns>The random number, as a string, not a numeric type.</returns>
        public static string NextIntegralString(this Random rnd, int minDigits, int maxDigits)
        {
            // Max length is inclusive.
            var length = rnd.Next(minDigits, maxDigits + 1);
            var sb = new System.Text.StringBuilder(length);
            for (var i = 0; i < length; i++)
            {
                // 48 + 0..9 yields '0' to '9'. Leading zeros can occur, so the result is text, not
                // a normalized number.
                sb.Append((char)(48 + rnd.Next(0, 10)));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Generates a sequence of randomly created tag names given a prefix, count, and namespace.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="prefix">The prefix for the tag name (i.e. "TAG").</param>
        /// <param name="count">The total number of tags to generate within the namespace.</param>
        /// <param name="namespaceSize">The maximum number of tags allowed within the namespace.</param>
        /// <returns>Enumeration of tag names.</returns>
        public static System.Collections.Generic.IEnumerable<string> RandomNames(this Random rnd, string prefix, int count,
                                                                                 int namespaceSize)
        {
            // Names are unique because the numbers come from a non-repeating draw over
            // 1..namespaceSize. For example, prefix "TAG" with size 100 gives names such as
            // "TAG7". A count above namespaceSize yields only namespaceSize names.
            return rnd.ShuffledIntegerRange(1, namespaceSize, count).Select(i => prefix + i);
        }

        /// <summary>
        /// Generates a sequence of strings given a minimum length, maximum length, and if the string should contain
        /// numeric characters.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="minLength">The minimum length for the generated string.</param>
        /// <param name="maxLength">The maximum length for the generated string.</param>
        /// <param name="includeNumeric">If set to <c>true</c> then numeric characters are allow to be part of the string.</param>
        /// <returns>A randomly generated string.</returns>
        public static System.Collections.Generic.IEnumerable<string> RandomStrings(this Random rnd, int minLength, int maxLength,
                                                                                   bool includeNumeric)
        {
            // The sequence never ends, so callers must bound it, for example with Take.
            while (true)
            {
                // With includeNumeric set, about half of the strings are digit strings.
                if (includeNumeric && rnd.NextDouble() > 0.5)
                {
                    yield return rnd.NextIntegralString(minLength, maxLength);
                }
                else
                {
                    yield return rnd.NextAlphaString(minLength, maxLength);
                }
            }
        }

        /// <summary>
        /// Generates a random sentence given a minimum word count, maximum word count, minimum word length, maximum word length,
        /// and if the sentece should contain numerics.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="minWords">The minimum allowed words in the sentence, inclusive.</param>
        /// <param name="maxWords">The maximum allowed words in the sentence, inclusive.</param>
        /// <param name="minWordLength">The minimum allowed length of a word, inclusive.</param>
        /// <param name="maxWordLength">The maximum allowed length of a word, inclusive.</param>
        /// <param name="includeNumeric">If true then numeric characters are allow to be part of the sentence.</param>
        /// <returns>A randomly generated sentence.</returns>
        public static string NextSentence(this Random rnd, int minWords, int maxWords, int minWordLength,
            int maxWordLength, bool includeNumeric)
        {
            var count = rnd.Next(minWords, maxWords + 1); // Max words is inclusive.
            // Take bounds the otherwise endless RandomStrings sequence before joining.
            return rnd.RandomStrings(minWordLength, maxWordLength, includeNumeric).Take(count).JoinWithDelimiter(string.Empty, " ", string.Empty, true);
        }

        /// <summary>
        /// Generates a random <see cref="Enum"/> value of the specified enumeration type.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="Enum"/>; must be an <see cref="Enum"/>.</typeparam>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <returns>Enumeration option.</returns>
        public static T NextEnum<T>(this Random rnd)
        {
            // GetEnumValues throws ArgumentException when T is not an enum type.
            return typeof(T).GetEnumValues().Cast<T>().ToList().RandomlyChoose(rnd);
        }

        /// <summary>
        /// Generates a random <see cref="Enum"/> value of the specified enumeration type.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="Enum"/>; must be an <see cref="Enum"/>.</typeparam>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="filter">A boolean lambda that filters the options for output</param>
        /// <returns>Enumeration option.</returns>
        public static T NextEnum<T>(this Random rnd, Func<T, bool> filter)
        {
            return typeof(T).GetEnumValues().Cast<T>().Where(filter).ToList().RandomlyChoose(rnd);
        }

        /// <summary>
        /// Generate a random item from a list of items.
        /// </summary>
        /// <typeparam name="T">The class of object in the collection.</typeparam>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="options">The enumeration of items to generate from.</param>
        /// <returns>A randomly choosen item.</returns>
        public static T Choice<T>(this Random rnd, System.Collections.Generic.IEnumerable<T> options)
        {
            // Get the list of available options from the enumerable, ToList in case it's dynamically generated
            var optionsList = options.ToList();

            // Get a random index within the list, using the count to determine the max (remember max is exclusive).
            var index = rnd.Next(0, optionsList.Count);

            // Return the item at that index
            return optionsList[index];
        }

        /// <summary>
        /// Returns a set of random items from a list.
        /// Each item in the list has a ~50% chance of appearing in the returned list at all.
        /// The order of the items in the list is not changed.
        /// </summary>
        /// <typeparam name="T">The class of object in the collection.</typeparam>
        /// <param name="rnd">The specified generator.</param>
        /// <param name="items">The enumeration of items to generate from.</param>
        /// <returns>A list of items</returns>
        public static System.Collections.Generic.IEnumerable<T> RandomSubset<T>(this Random rnd, System.Collections.Generic.IEnumerable<T> items)
        {
            // The List constructor runs Where once, so each item gets a single coin flip.
            // Enumerating the result again does not re-roll.
            return new System.Collections.Generic.List<T>(items.Where(item => rnd.NextBoolean()));
        }

        /// <summary>
        /// Returns an item randomly selected from a collection of weight/value pairs.
        /// The chance of an item being returned is its weighting divided by the total
        /// sum of all weightings.
        /// </summary>
        /// <remarks>The sum of the weights must be less than <see cref="System.Int32.MaxValue"/>.</remarks>
        /// <typeparam name="T">The type of the objects to pick from.</typeparam>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="options">The collection of items to choose from.</param>
        /// <returns>An instance of the specified type selected from <paramref name="options"/>.</returns>
        public static T WeightedChoice<T>(this Random rnd, System.Collections.Generic.IEnumerable<Tuple<int, T>> options)
        {
            // options is enumerated twice, so it must produce the same items in the same order
            // both times. The weights must sum without overflowing int.
            var weightSum = options.Aggregate(0, (a, o) => a + o.Item1);
            // Example: weights 1 and 3 draw from 0..3. A draw of 0 picks the first item and 1..3
            // pick the second; a zero-weight item is never picked. With an all-zero or empty list,
            // Next(0, 0) returns 0 and the loop falls through to the exception.
            var choice = rnd.Next(0, weightSum);

            foreach (var option in options)
            {
                choice -= option.Item1;

                if (choice < 0)
                {
                    return option.Item2;
                }
            }

            // We should not reach this point.
            throw new ArgumentOutOfRangeException("options", "Invalid arguments to WeightedChoice");
        }

        /// <summary>
        /// Returns an item randomly selected from a collection of weight/value pairs.
        /// The chance of an item being returned is its weighting divided by the total
        /// sum of all weightings.
        /// </summary>
        /// <typeparam name="T">The type of the objects to pick from.</typeparam>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="options">The collection of items to choose from.</param>
        /// <returns>An instance of the specified type selected from <paramref name="options"/>.</returns>
        public static T WeightedChoice<T>(this Random rnd, System.Collections.Generic.IEnumerable<Tuple<double, T>> options)
        {
            var weightSum = options.Aggregate(0.0, (a, o) => a + o.Item1);
            // The draw lies in [0, weightSum), and subtracting weights in order finds the band it
            // falls in.
            var choice = rnd.NextDouble(0, weightSum);

            foreach (var option in options)
            {
                choice -= option.Item1;

                if (choice < 0)
                {
                    return option.Item2;
                }
            }

            // We should not reach this point.
            return options.Last().Item2;
        }

        /// <summary>
        /// Returns a value chosen by random that was weighted. The weights need to sum to an integer. This method
        /// will convert the values returned into integers.
        /// </summary>
        /// <param name="rnd">An instance of Random that will be used to generate the values.</param>
        /// <param name="weights">Each value needs to be a positive value that is less than <see cref="Int32.MaxValue"/>.</param>
        /// <returns>The index of the weight picked.</returns>
        public static int WeightedChoice(this Random rnd, System.Collections.Generic.IEnumerable<int> weights)
        {
            // The weights are enumerated twice and must sum within int. Example: weights 2, 0, 5
            // draw from 0..6. Draws 0 and 1 pick the first weight and 2..6 pick the third; the
            // zero weight is never picked.
            var weightSum = weights.Aggregate(0, (a, o) => a + o);
            var choice = rnd.Next(0, weightSum);

            foreach (var weight in weights.WithIndex(0))
            {
                choice -= weight.Value;

                if (choice < 0)
                {
                    return weight.Key;
                }
            }

            // We should not reach this point.
            throw new ArgumentOutOfRangeException("weights", "Invalid arguments to WeightedChoice");
        }

        public static bool WeightedChoice(this Random rnd, int trueWeight, int falseWeight)
        {
            // Returns true with probability trueWeight / (trueWeight + falseWeight). Weights 1 and
            // 3 give true only for draw 0 of 0..3, which is 25%.
            return rnd.Next(0, trueWeight + falseWeight) < trueWeight;
        }

        public static int WeightedChoice(this Random rnd, int choice0Weight, int choice1Weight, int choice2Weight)
        {
            // The draw space is split into three consecutive bands. Weights 1, 2, 3 give 0 for
            // draw 0, 1 for draws 1 and 2, and 2 for draws 3 to 5.
            var value = rnd.Next(0, choice0Weight + choice1Weight + choice2Weight);
            if (value < choice0Weight)
            {
                return 0;
            }
            else if (value < choice0Weight + choice1Weight)
            {
                return 1;
            }
            else
            {
                // Rest of space is choice 2
                return 2;
            }
        }

        /// <summary>
        /// Generates a random variant value and randomly selects the type.
        /// </summary>
        /// <param name="rnd">The specified generator.</param>
        /// <returns>A random variant.</returns>
        public static Variant NextVariantValue(this Random rnd)
        {
            // Skip the unset value in selections.
            var vtype = rnd.NextEnum<VariantTypeCode>();
            // Unset is redrawn, so the Unset case in the switch below is never reached.
            while (vtype == VariantTypeCode.Unset)
            {
                vtype = rnd.NextEnum<VariantTypeCode>();
            }

            switch (vtype)
            {
                    case VariantTypeCode.Unset:
                    return Variant.Unset;
                    case VariantTypeCode.Empty:
                    return Variant.Empty;
                    case VariantTypeCode.StickyEmpty:
                    return Variant.StickyEmpty;
                    case VariantTypeCode.Double:
                    return Variant.Create(rnd.NextDouble());
                    case VariantTypeCode.Int32:
                    return Variant.Create(rnd.NextInt32());
                    case VariantTypeCode.String:
                    // The length runs from 1 up to a random upper bound of 10..199.
                    return Variant.Create(rnd.NextAlphaString(1, rnd.Next(10, 200)));
                    case VariantTypeCode.Boolean:
                    return Variant.Create(rnd.NextBoolean());
                    case VariantTypeCode.Guid:
                    // Guid.NewGuid and DateTime.Now are not drawn from rnd, so these cases are not
                    // reproducible from a seed.
                    return Variant.Create(Guid.NewGuid());
                    case VariantTypeCode.DateTime:
                    return Variant.Create(DateTime.Now);
                    // ValueList falls through and produces a byte-array variant.
                    case VariantTypeCode.ValueList:
                    case VariantTypeCode.ByteArray:
                    // The byte array holds 16 to 1023 bytes.
                    return Variant.Create(rnd.NextBytes(16, 1024));
                    case VariantTypeCode.Decimal:
                    return Variant.Create(rnd.NextDecimal());
                    case VariantTypeCode.FailedMatch:
                    return Variant.FailedMatch;
                    case VariantTypeCode.EnhancedValue:
                    // Recursive: the nested values can themselves be enhanced or app-defined, so
                    // the nesting depth varies from call to call.
                    return Variant.CreateEnhancedValue(rnd.NextVariantValue(), rnd.NextVariantValue());
                    case VariantTypeCode.AppDefined:
                    return Variant.CreateAppDefinedValue(rnd.NextInt32(), rnd.NextVariantValue());
                // Any enum member not listed above ends here and yields Unset.
                default:
                    break;
            }

            // Sensible default value.
            return Variant.Unset;
        }
    }
}
