/*
 * Declares the abstract, memberless base class of domain events.
 */
namespace Solribex.Framework.Modelo;

public abstract class DomainEvent;
