-- AdventureWorks seed of the SQL Server stand-in: Person.ContactType.
CREATE TABLE Person.ContactType (ContactTypeID int PRIMARY KEY, Name nvarchar(50) NOT NULL, ModifiedDate datetime NOT NULL);
INSERT INTO Person.ContactType VALUES
(1, 'Accounting Manager', '2002-06-01 00:00:00'),
(2, 'Assistant Sales Agent', '2002-06-01 00:00:00'),
(3, 'Assistant Sales Representative', '2002-06-01 00:00:00'),
(4, 'Coordinator Foreign Markets', '2002-06-01 00:00:00'),
(5, 'Export Administrator', '2002-06-01 00:00:00'),
(6, 'International Marketing Manager', '2002-06-01 00:00:00'),
(7, 'Marketing Assistant', '2002-06-01 00:00:00'),
(8, 'Marketing Manager', '2002-06-01 00:00:00'),
(9, 'Marketing Representative', '2002-06-01 00:00:00'),
(10, 'Order Administrator', '2002-06-01 00:00:00'),
(11, 'Owner', '2002-06-01 00:00:00'),
(12, 'Owner/Marketing Assistant', '2002-06-01 00:00:00'),
(13, 'Product Manager', '2002-06-01 00:00:00'),
(14, 'Purchasing Agent', '2002-06-01 00:00:00'),
(15, 'Purchasing Manager', '2002-06-01 00:00:00'),
(16, 'Regional Account Representative', '2002-06-01 00:00:00'),
(17, 'Sales Agent', '2002-06-01 00:00:00'),
(18, 'Sales Associate', '2002-06-01 00:00:00'),
(19, 'Sales Manager', '2002-06-01 00:00:00'),
(20, 'Sales Representative', '2002-06-01 00:00:00');
