create table users (user_id integer primary key, login text, password text, name text);
create table groups (group_id integer primary key, name text);
create table brands (brand_id integer primary key, brand_name text);
create table status (status_id integer primary key, type text);
create table tickets (ticket_id integer primary key, subject text, brand_id integer, requester text,
    requested text, group_id integer, assignee_id integer, priority text, last_status integer);

insert into users values
    (1, 'asha', 'dz9BCOmHEz6fxeFQggEkJQ==:jBmlVkoXC/n9oVnxQIJKc/wzIOAmYmrZJKNXq7fFH78=', 'Asha Rao'),
    (2, 'vikram', '2u6XkXp9GGDUAqn9cfHD3g==:8WIU3xCKkXgVsU6xjORqqDvk9zxV5NHah5V+Wdj6nz8=', 'Vikram Shah');
insert into groups values (1, 'Billing'), (2, 'Support');
insert into brands values (1, 'Payments'), (2, 'Travel');
insert into status values (1, 'Open'), (2, 'Pending'), (3, 'Solved'), (4, 'Closed');
insert into tickets values
    (1, 'Refund not received', 1, 'Ravi Kumar', '2026-03-02', 1, 1, 'H', 1),
    (2, 'Card declined', 2, 'Meena Iyer', '2026-04-15', 1, 1, 'M', 1),
    (3, 'Wrong bill amount', 1, 'John Dsouza', '2026-05-20', 2, 1, 'L', 2),
    (4, 'Cannot sign in to the app', 2, 'Priya Nair', '2026-06-11', 1, 2, 'H', 3),
    (5, 'Cashback missing', 1, 'Arun Das', '2026-07-08', 2, 2, 'M', 1),
    (6, 'Update phone number', 2, 'Leela Menon', '2026-08-19', 2, 1, 'L', 4),
    (7, 'Charged twice', 1, 'Sunil Roy', '2026-09-03', 1, 2, 'M', 2),
    (8, 'Old booking query', 2, 'Farah Khan', '2025-11-30', 1, 1, 'L', 3);
