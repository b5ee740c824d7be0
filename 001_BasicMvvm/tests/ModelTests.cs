/*
 * Tests property change and validation in ViewModelBase and ModelBase through small models.
 * SetProperty raises PropertyChanged only when the value really changes. ModelBase applies a
 * property's validation attributes and the model's IsValid override, reports a GetErrorText
 * message for each failing property and raises ErrorsChanged. Changing the property that a
 * RequiredIf or RequiredUnless rule names re-runs that rule. Channel and ModeratedChannel show
 * that rules on base and derived properties are all kept, whatever their declaration order.
 */
using System.Collections.Generic;
using System.Linq;
using BasicMvvm.Validation;
using Xunit;

namespace BasicMvvm.Tests
{
    public class ModelTests
    {
        private sealed class Profile : ViewModelBase
        {
            private string _nick;

            public string Nick { get { return _nick; } set { SetProperty(ref _nick, value); } }
        }

        private sealed class Account : ModelBase
        {
            private string _nick;
            private bool _wantsMail;
            private string _email;
            private bool _isGuest;
            private string _password;
            /// <summary>
            /// Starts at a valid port, so the IsValid rule below passes on a new Account.
            /// </summary>
            private int _port = 6667;

            [Required]
            public string Nick { get { return _nick; } set { SetProperty(ref _nick, value); } }

            public bool WantsMail { get { return _wantsMail; } set { SetProperty(ref _wantsMail, value); } }

            [RequiredIf(nameof(WantsMail))]
            public string Email { get { return _email; } set { SetProperty(ref _email, value); } }

            public bool IsGuest { get { return _isGuest; } set { SetProperty(ref _isGuest, value); } }

            [RequiredUnless(nameof(IsGuest))]
            public string Password { get { return _password; } set { SetProperty(ref _password, value); } }

            public int Port { get { return _port; } set { SetProperty(ref _port, value); } }

            protected override bool IsValid(string propertyName)
            {
                // Only Port has an extra rule here; returning true for other names leaves them to
                // their attributes.
                return propertyName != nameof(Port) || Port > 0;
            }

            protected override string GetErrorText(string propertyName)
            {
                // Every failure gives text of this shape, so "Nick is wrong" in the assertions
                // comes from here.
                return propertyName + " is wrong";
            }
        }

        private class Channel : ModelBase
        {
            private string _key;
            private bool _isLocked;

            /// <summary>
            /// A plain field, not a property: setting it raises nothing, so the IsLocked rule runs
            /// again only when IsLocked is set.
            /// </summary>
            public bool CanLock;

            // IsLocked, which the second rule names, is declared after Key.
            [Required, RequiredIf(nameof(IsLocked))]
            public string Key { get { return _key; } set { SetProperty(ref _key, value); } }

            public bool IsLocked { get { return _isLocked; } set { SetProperty(ref _isLocked, value); } }

            protected override bool IsValid(string propertyName)
            {
                // IsLocked is valid when false, or when true and CanLock allows it.
                return propertyName != nameof(IsLocked) || !IsLocked || CanLock;
            }

            protected override string GetErrorText(string propertyName)
            {
                return propertyName + " is wrong";
            }
        }

        private sealed class ModeratedChannel : Channel
        {
            private string _topic;

            /// <summary>
            /// Topic's rule names IsLocked from the base class, so setting IsLocked has to
            /// revalidate a property that the derived type declares.
            /// </summary>
            [RequiredIf(nameof(IsLocked))]
            public string Topic { get { return _topic; } set { SetProperty(ref _topic, value); } }
        }

        private static string[] Errors(ModelBase model, string propertyName)
        {
            // Cast turns the enumerable from GetErrors into an array of messages that can be
            // compared with string arrays.
            return model.GetErrors(propertyName).Cast<string>().ToArray();
        }

        [Fact]
        public void SetProperty_RaisesPropertyChangedOnlyWhenTheValueChanges()
        {
            var profile = new Profile();
            var changed = new List<string>();
            profile.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            profile.Nick = "ann";
            profile.Nick = "ann";
            // Setting null after "ann" is a change and raises; the repeated "ann" does not, so two
            // entries result.
            profile.Nick = null;

            Assert.Equal(new[] { "Nick", "Nick" }, changed);
        }

        [Fact]
        public void Model_ReportsAndClearsErrorsOfItsRules()
        {
            var account = new Account();
            // A new Account already has errors: Nick and Password are null, so Required and
            // RequiredUnless fail before any setter runs, while Email passes because WantsMail is
            // false.
            Assert.True(account.HasErrors);
            Assert.Equal(new[] { "Nick is wrong" }, Errors(account, nameof(Account.Nick)));
            Assert.Equal(new[] { "Password is wrong" }, Errors(account, nameof(Account.Password)));
            Assert.Empty(Errors(account, nameof(Account.Email)));
            var errorsChanged = new List<string>();
            account.ErrorsChanged += (sender, e) => errorsChanged.Add(e.PropertyName);

            // A blank string fails Required just as null does.
            account.Nick = "  ";
            Assert.Single(Errors(account, nameof(Account.Nick)));
            account.Nick = "ann";
            account.Password = "secret";

            Assert.Empty(Errors(account, nameof(Account.Nick)));
            Assert.False(account.HasErrors);
            // Nick raises twice, for the blank value although Nick was already failing and again
            // for "ann", which clears it; Password raises once.
            Assert.Equal(new[] { "Nick", "Nick", "Password" }, errorsChanged);
        }

        [Fact]
        public void Model_RunsItsOwnIsValidForPropertiesWithoutAttributes()
        {
            var account = new Account { Nick = "ann", Password = "secret" };

            // Port has no attribute, so this error comes only from the IsValid override.
            account.Port = 0;
            Assert.Equal(new[] { "Port is wrong" }, Errors(account, nameof(Account.Port)));
            account.Port = 6697;

            Assert.False(account.HasErrors);
        }

        [Fact]
        public void ChangingTheNamedProperty_ReRunsRequiredIfAndRequiredUnless()
        {
            var account = new Account { Nick = "ann" };

            // Setting WantsMail re-runs Email's RequiredIf, which now fails while Email is null.
            account.WantsMail = true;
            Assert.Single(Errors(account, nameof(Account.Email)));
            account.Email = "ann@example.org";
            Assert.Empty(Errors(account, nameof(Account.Email)));

            Assert.Single(Errors(account, nameof(Account.Password)));
            // IsGuest true lifts RequiredUnless and clears Password's error without setting
            // Password.
            account.IsGuest = true;
            Assert.Empty(Errors(account, nameof(Account.Password)));
            Assert.False(account.HasErrors);
        }

        [Fact]
        public void DerivedModel_KeepsEveryFailingRuleOfItsOwnAndItsBaseProperties()
        {
            var channel = new ModeratedChannel();
            // Key carries two rules; while IsLocked is false only Required fails, so there is a
            // single message.
            Assert.Single(Errors(channel, nameof(Channel.Key)));

            channel.IsLocked = true;
            Assert.Single(Errors(channel, nameof(Channel.IsLocked)));
            Assert.Single(Errors(channel, nameof(ModeratedChannel.Topic)));
            // CanLock is set first, so the set of IsLocked below re-runs its rule with CanLock
            // allowing the lock.
            channel.CanLock = true;
            channel.IsLocked = false;

            Assert.Empty(Errors(channel, nameof(Channel.IsLocked)));
            Assert.Empty(Errors(channel, nameof(ModeratedChannel.Topic)));
            // Key still fails Required after the unlock, so one message remains until Key is set.
            Assert.Single(Errors(channel, nameof(Channel.Key)));
            channel.Key = "secret";
            Assert.False(channel.HasErrors);
        }

        [Fact]
        public void RequiredAttribute_WantsNonBlankStringsAndNonNullValues()
        {
            // The attribute is called directly, with null as the first argument.
            var required = new RequiredAttribute();

            Assert.False(required.IsValid(null, " \t"));
            Assert.False(required.IsValid(null, null));
            // Zero is not null, so a value type passes even at its default.
            Assert.True(required.IsValid(null, 0));
        }
    }
}
