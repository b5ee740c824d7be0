/*
 * Checks two command-line arguments with the fluent Validation chain and prints either success or
 * the exception message. It then builds an Account model from the same values and prints HasErrors
 * and each property's errors. A RelayCommand whose condition is a non-blank nickname is bound to
 * Nickname, so changing it prints a CanExecuteChanged line. Last, a Greeting is sent through
 * Messenger to a registered handler.
 */
using System;
using BasicMvvm;
using BasicMvvm.Validation;
using FluentValidation;

// Usage: dotnet run --project example -- <nickname> <e-mail>; either may be left empty ("").
string nickname = args.Length > 0 ? args[0] : "";
string email = args.Length > 1 ? args[1] : "";

try
{
    // With two failures Check throws one exception whose message holds both; with one it throws
    // that failure's exception; the catch prints either.
    Validation.Begin()
        .IsNeitherNullNorWhitespace(nickname, "nickname")
        .IsNeitherNullNorEmpty(email, "email")
        .Check();
    Console.WriteLine("Validation: all arguments are valid.");
}
catch (Exception e)
{
    Console.WriteLine("Validation: " + e.Message);
}

// WantsMail is true, so an empty email fails RequiredIf, alongside Nickname's Required when the
// nickname is empty.
var account = new Account { Nickname = nickname, WantsMail = true, Email = email };
Console.WriteLine("HasErrors: " + account.HasErrors);
foreach (var property in new[] { nameof(Account.Nickname), nameof(Account.WantsMail), nameof(Account.Email) })
    foreach (var error in account.GetErrors(property))
        Console.WriteLine("  " + property + ": " + error);

// BindConditionToProperty re-raises through the IUIService registered with Locator; this one runs
// the action at once on the calling thread.
Locator.Register<IUIService>(new ImmediateUIService());
var connect = new RelayCommand(_ => { }, _ => !string.IsNullOrWhiteSpace(account.Nickname));
connect.BindConditionToProperty(account, a => a.Nickname);
connect.CanExecuteChanged += (sender, e) => Console.WriteLine("Connect: CanExecute changed");
Console.WriteLine("Connect: CanExecute = " + connect.CanExecute(null));
// Flips between blank and non-blank so the condition's result changes: a given nickname is cleared
// to "", and an empty one becomes "guest".
account.Nickname = nickname.Length > 0 ? "" : "guest";
Console.WriteLine("Connect: CanExecute = " + connect.CanExecute(null) + " with nickname '" + account.Nickname + "'");

Messenger.Register<Greeting>(greeting => Console.WriteLine("Message: welcome, " + greeting.Nickname + "!"));
// Sent after registering, so the handler above prints it; the fallback name matches the guest
// nickname.
Messenger.Send(new Greeting(nickname.Length > 0 ? nickname : "guest"));

sealed class Account : ModelBase
{
    private string _nickname;
    private bool _wantsMail;
    private string _email;

    [Required]
    public string Nickname { get { return _nickname; } set { SetProperty(ref _nickname, value); } }

    public bool WantsMail { get { return _wantsMail; } set { SetProperty(ref _wantsMail, value); } }

    [RequiredIf(nameof(WantsMail))]
    public string Email { get { return _email; } set { SetProperty(ref _email, value); } }

    protected override string GetErrorText(string propertyName)
    {
        return propertyName + " is required.";
    }
}

/// <summary>
/// Runs each action and function directly on the calling thread, with no dispatcher.
/// </summary>
sealed class ImmediateUIService : IUIService
{
    public void Execute(Action action) { action(); }
    public T Execute<T>(Func<T> func) { return func(); }
    public bool IsAppToForeground() { return true; }
}

/// <summary>
/// A record implementing IMessage, so Messenger can send it.
/// </summary>
sealed record Greeting(string Nickname) : IMessage;
